// Stand-in for the maker's general library: a list with constant-time removal, which doesn't keep order.
using System.Collections;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Collection {
  public class RandomList<A> : IEnumerable<A> {
    readonly List<A> items = new List<A>();

    public void Add(A a) => items.Add(a);

    /// <summary>Moves the last item into the removed one's place.</summary>
    public bool Remove(A a) {
      var idx = items.IndexOf(a);
      if (idx < 0) return false;
      var last = items.Count - 1;
      items[idx] = items[last];
      items.RemoveAt(last);
      return true;
    }

    public List<A>.Enumerator GetEnumerator() => items.GetEnumerator();
    IEnumerator<A> IEnumerable<A>.GetEnumerator() => GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
