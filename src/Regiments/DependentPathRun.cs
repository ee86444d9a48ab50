/*
 * A PathRun that steers its own mover along a path but finishes only when the parent mover reports
 * IsDone.
 */
namespace meldefen.Regiments
{
    public class DependentPathRun : PathRun, IPathRun
    {
        public IMover parentMover { get; protected set; }

        public DependentPathRun(IMover subjectMover, IMover parentMover, float brakingDistance, float lookahead = 20) : base(subjectMover,brakingDistance,lookahead)
        {
            mover = subjectMover;
            this.parentMover = parentMover;
            lookahedDist = lookahead;
            this.brakingDistance = brakingDistance;
        }

        public override bool isDone
        {
            get
            {
                // Ignores forcedStop and the walker, so Stop alone does not finish this run.
                return parentMover.IsDone;
            }
        }
    }
}
