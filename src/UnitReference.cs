/*
 * Serializable record of one tile's ID and grid cell, written to XML under the short element names
 * u, x and y.
 */
using System.Xml.Serialization;

public class UnitReference
{
    [XmlElement("u")]
    public int UnitID;

    [XmlElement("x")]
    public int TableX;

    [XmlElement("y")]
    public int TableY;

    public UnitReference()
    {}

    public UnitReference(int unitId)
    {
        this.UnitID = unitId;
    }
}
