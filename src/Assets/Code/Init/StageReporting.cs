/*
 * Holds a pair of callbacks that take an A, one for a stage's start and one for its finish.
 */
namespace Assets.Code.Init {
  public struct StageReporting<A> {
    public Act<A> start;
    public Act<A> finish;

    public StageReporting(Act<A> start, Act<A> finish) {
      this.start = start;
      this.finish = finish;
    }
  }
}
