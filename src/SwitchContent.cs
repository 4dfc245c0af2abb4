/*
 * On Awake, shows either the real or the fake set of objects, depending on the boolean preference
 * "ShowRealContent", which defaults to false.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchContent : MonoBehaviour
{   
    public List<GameObject> FakeObjects;
    public List<GameObject> RealObjects;

    private void Awake()
    {
        if (Pi.G.Preference.GetBool ("ShowRealContent", false))
        {
            Switch (true);
        }
        else
        {
            Switch (false);
        }
    }

    /// <summary>
    /// One list is activated and the other deactivated; an object listed in both ends in the
    /// RealObjects state, because that loop runs second.
    /// </summary>
    private void Switch(bool real) 
    {
        foreach ( GameObject obj in this.FakeObjects)
        {
            if (real)
            {
                obj.SetActive (false);
            }
            else
            {
                obj.SetActive (true);
            }
        }

        foreach ( GameObject obj in this.RealObjects)
        {
            if (real)
            {
                obj.SetActive (true);
            }
            else
            {
                obj.SetActive (false);
            }
        }
    }
}
