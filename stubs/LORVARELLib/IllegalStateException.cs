// Stand-in for the maker's general library: the error for a call made in the wrong state.
using System;

namespace com.beltelor.LORVARELLib {
  public class IllegalStateException : Exception {
    public IllegalStateException(string message) : base(message) {}
  }
}
