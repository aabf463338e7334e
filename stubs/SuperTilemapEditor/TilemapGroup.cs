// Stand-in for CreativeSpore.SuperTilemapEditor.TilemapGroup (Super Tilemap Editor): the component over a
// set of tilemaps; its tilemaps are its direct children that hold an STETilemap, in child order.
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class TilemapGroup : MonoBehaviour
    {
        // A new list on each call, so callers may enumerate it while asking again.
        public List<STETilemap> Tilemaps
        {
            get
            {
                var tilemaps = new List<STETilemap>();
                foreach (Transform child in transform)
                {
                    STETilemap tilemap = child.GetComponent<STETilemap>();
                    if (tilemap != null) tilemaps.Add(tilemap);
                }
                return tilemaps;
            }
        }

        public STETilemap this[int index]
        {
            get { return Tilemaps[index]; }
        }
    }
}
