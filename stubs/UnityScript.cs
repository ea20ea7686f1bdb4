// Stand-in for UnityScript's runtime (UnityScript.Lang.Array), which no registry serves: a growable
// list of objects with only the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public int length { get { return items.Count; } }
        public void Push(object item) { items.Add(item); }
        public void Clear() { items.Clear(); }

        /// <summary>A set past the end grows the array, filling the gap with nulls.</summary>
        public object this[int index]
        {
            get { return items[index]; }
            set
            {
                while (items.Count <= index) items.Add(null);
                items[index] = value;
            }
        }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
