/*
 * Attribute pairing a type with a name. It can be placed several times on one class or interface
 * and is not inherited by subclasses.
 */
using System;
using System.Runtime.InteropServices;

namespace Pi
{
    [ComVisible(true)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = false, AllowMultiple=true)]
    public class IndexServiceAttribute : Attribute
    {
        public string Name;
        public System.Type Type;

        public IndexServiceAttribute(System.Type type, string name, string moduleID = "")
        {
            Name = name;
            Type = type;            
        }
    }

}
