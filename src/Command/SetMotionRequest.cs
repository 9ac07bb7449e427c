namespace Command
{
    /// <summary>
    /// Request to a figure's motion: Stop halts its motion updates, Rely hands them back.
    /// </summary>
    public sealed class SetMotionRequest
    {
        public static class Types
        {
            public enum ChangeType
            {
                Stop = 0,
                Rely = 1,
            }
        }
    }
}
