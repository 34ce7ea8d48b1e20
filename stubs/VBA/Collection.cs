// Stand-in for the VB runtime's Collection (VBA.Collection), which no registry serves: only the
// members its callers use, handed on to Microsoft.VisualBasic.Collection, which has the same rules.
namespace VBA
{
    using System.Collections;

    public class Collection : IEnumerable
    {
        private readonly Microsoft.VisualBasic.Collection items = new Microsoft.VisualBasic.Collection();

        public void Add(object Item) => this.items.Add(Item);

        public int Count() => this.items.Count;

        /// <summary>
        /// 1-based, as in VB.
        /// </summary>
        public object Item(int Index) => this.items[Index];

        public IEnumerator GetEnumerator() => this.items.GetEnumerator();
    }
}
