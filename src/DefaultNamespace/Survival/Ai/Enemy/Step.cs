/*
 * One node in an enemy action sequence, naming which marker follows each way an action can end.
 */
namespace DefaultNamespace.Survival.Ai.Enemy
{
    public class Step
    {
        public readonly int Marker;
        public readonly int Done;
        public readonly int Fail;
        public readonly int AddAction;

        public Step(int marker, int done, int fail, int addAction = -1)
        {
            Marker = marker;
            Done = done;
            Fail = fail;
            AddAction = addAction;
        }

        /// <summary>
        /// Any end type other than Done or Fail returns AddAction, which defaults to -1 and so ends
        /// the sequence.
        /// </summary>
        public int Next(TypeEndAction type)
        {
            switch (type)
            {
                case TypeEndAction.Done:
                    return Done;
                case TypeEndAction.Fail:
                    return Fail;
                default:
                    return AddAction;
            }
        }
    }
}
