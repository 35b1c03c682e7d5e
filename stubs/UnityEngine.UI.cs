// Stand-in for Unity's UnityEngine.UI module, which can't run here and is not rebuilt: the two
// graphics that the HUD's lamps and bars are made of.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
