/*
 * Writes Message through Logger at the chosen level and filter, optionally prefixed by the
 * figure's log header, then returns Success.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    /// <summary>
    /// Loggerを呼ぶためのアクション
    /// </summary>
    public class LoggerAction : ActionBase
    {
        public enum LogTypes
        {
            Log,
            Warning,
            Error
        }

        public LogTypes LogType;
        public string Message;
        public string Filter;
        public bool UseLogHeader;
        public override TaskStatus OnUpdate()
        {
            // The header is prepended directly with no separator added.
            var message = UseLogHeader ? $"{figureData_.LogHeader}{Message}" : Message;
            
            switch (LogType)
            {
                case LogTypes.Log:
                    Logger.Log(message, Filter);
                    break;
                case LogTypes.Warning:
                    Logger.LogWarning(message, Filter);
                    break;
                case LogTypes.Error:
                    Logger.LogError(message, Filter);
                    break;
                default:
                    // Reached only for a LogType value outside the three named members, such as a
                    // cast integer.
                    throw new System.ArgumentOutOfRangeException();
            }
            
            return TaskStatus.Success;
        }
    }
}
