// Stand-in for ZWCAD's customization API (ZcUd): only the CUIX objects and members that ZwClassicCUI calls.
using System.Collections.Generic;

namespace ZcUd
{
    public class CuiObject
    {
        public CuiObject(string name) { Name = name; }

        public string Name { get; }
    }

    public class CuiObjectContainer
    {
        private readonly List<CuiObject> children = new List<CuiObject>();

        public int ChildCount => children.Count;

        public CuiObject this[int index] => children[index];

        public void Add(CuiObject child) => children.Add(child);
    }

    public class ImageMenu
    {
        public CuiObjectContainer ImageMenuItems { get; } = new CuiObjectContainer();
    }

    public class ImageMenuItem : CuiObject
    {
        public ImageMenuItem(string nameRef, string macro) : base("ImageMenuItem")
        {
            NameRef = nameRef;
            Macro = macro;
        }

        public string NameRef { get; }

        public string Macro { get; }
    }

    public enum FilerStatus { }
}
