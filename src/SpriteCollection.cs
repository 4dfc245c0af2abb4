/*
 * Inspector-filled lists of tile face sprites and tile background sprites; UnitCount is the number
 * of faces.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteCollection : MonoBehaviour
{
    [SerializeField]
    public List<Sprite> SpriteList;

    public int UnitCount
    {
        get{ return this.SpriteList.Count; }
    }

    [SerializeField]
    public List<Sprite> UnitBgList;
}
