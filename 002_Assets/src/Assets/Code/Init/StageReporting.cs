/*
 * Pairs two callbacks, taking a value of type A, for a stage's start and finish.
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
