/*
 * Routes log messages through a replaceable OutputLog whose four delegates do the actual output,
 * and stays silent until the static OutputLog is set. Each message is checked against the static
 * Level, tagged with a filter string starting with Game, and sent to the error, warning or plain
 * delegate according to its level. The Func overload leaves building the message to the LogFunc
 * delegate.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cysharp.Threading.Tasks;

namespace Game
{
    // ログ出力
    public class OutputLog
    {
        public Action<string,string> Log;
        public Action<Func<string>,string> LogFunc;
        public Action<string,string> LogError;
        public Action<string,string> LogWarning;

        /// <summary>
        /// Creates a new console writer on each access; it ignores the filter tag and prints every
        /// level the same way.
        /// </summary>
        public static OutputLog ConsoleOutput => new OutputLog
        {
            Log = (value, s) => Console.WriteLine(value),
            LogFunc = (value, s) => Console.WriteLine(value.Invoke()),
            LogError = (value, s) => Console.WriteLine( value ),
            LogWarning = (value, s) => Console.WriteLine(value),
        };
    }
    
    public class Logger
    {
        /// <summary>
        /// Null by default, in which case every write returns without output.
        /// </summary>
        public static OutputLog OutputLog;

        [DebuggerNonUserCode]
        public static void Write( LogLevel level, string value, string filter )
        {
            write( level, value, filter );
        }


        [DebuggerNonUserCode]
        static void writeByFunc( LogLevel level, Func<string> value, string filter )
        {
            // value is never invoked here, only handed to LogFunc, so a message filtered out by
            // level costs no string building.
            if (level < Level || OutputLog == null)
            {
                return;
            }

            // Error and Warn produce no output on this path; only Info calls it.
            if (level == LogLevel.Error || level == LogLevel.Warn)
            {
                return;
            }

            // Unlike write, the tag here is always Game: followed by the filter, even when the
            // filter is empty.
            OutputLog.LogFunc( value, "Game:" + filter );
        }

        [DebuggerNonUserCode]
        static void write( LogLevel level, string value, string filter )
        {
            if (level < Level || OutputLog == null)
            {
                return;
            }

            // An empty filter leaves the tag as Game; otherwise the tag becomes Game:filter.
            var filterValue = "Game";
            if (!string.IsNullOrEmpty(filter))
            {
                filterValue += ":" + filter;
            }

            if (level == LogLevel.Error)
            {
                OutputLog.LogError(value, filterValue);
            }
            else if (level == LogLevel.Warn)
            {
                OutputLog.LogWarning(value, filterValue);
            }
            else
            {
                // Trace, Info and Fatal all go to the plain Log delegate.
                OutputLog.Log(value, filterValue);
            }
        }

        /// <summary>
        /// ログ出力（トレース）
        /// </summary>
        /// <param name="value">出力文字列.</param>
        [DebuggerNonUserCode]
        public static void Trace( string value, string filter = "" )
        {
            write( LogLevel.Trace, value, filter );
        }

        /// <summary>
        /// ログ出力（情報）
        /// </summary>
        /// <param name="value">出力文字列</param>
        /// <param name="filter"></param>
        [DebuggerNonUserCode]
        public static void Info( string value, string filter = "" )
        {
            write( LogLevel.Info, value, filter );
        }
        
        /// <summary>
        /// ログ出力（情報）
        /// </summary>
        /// <param name="value">出力文字列</param>
        /// <param name="filter"></param>
        public static void Info( Func<string> value, string filter = "" )
        {
            writeByFunc( LogLevel.Info, value, filter );
        }

        /// <summary>
        /// ログ出力（警告）
        /// </summary>
        /// <param name="value">出力文字列.</param>
        [DebuggerNonUserCode]
        public static void Warn( string value, string filter = "" )
        {
            write( LogLevel.Warn, value, filter );
        }

        /// <summary>
        /// ログ出力（エラー）
        /// </summary>
        /// <param name="value">出力文字列.</param>
        [DebuggerNonUserCode]
        public static void Error( string value, string filter = "" )
        {
            write( LogLevel.Error, value, filter );
        }

        /// <summary>
        /// アサート
        /// </summary>
        /// <param name="mustTrue"></param>
        [MethodImpl( MethodImplOptions.NoInlining )]
        [Conditional( "DEBUG" )]
        [DebuggerNonUserCode]
        public static void Assert( bool mustTrue )
        {
            if (!mustTrue)
            {
                // Frame 1 is the caller of Assert. NoInlining keeps Assert as its own frame so
                // that index points at the caller, and Conditional removes the whole call when the
                // caller is compiled without DEBUG.
                var stackFrame = new StackFrame( 1 );
                var methodBase = stackFrame.GetMethod();
                throw new Exception( "Assert Failed in " + methodBase.DeclaringType + "." + methodBase.Name );
            }
        }
        
        // 可視化
        public static string ArrayToString<T>( System.Collections.Generic.IEnumerable<T> array ) 
        { 
            // Joins the element strings with commas inside brackets, giving for example [1,2,3],
            // or [] when the sequence is empty.
            return "[" + String.Join( ",", array.Select( x => x.ToString() ).ToArray() ) + "]";
        }


        /// <summary>
        /// どのレベルからログ出力するか
        ///
        /// default: Info
        /// </summary>
        public static LogLevel Level = LogLevel.Info;

        /// <summary>
        /// Order matters: write and writeByFunc drop any level that compares below Level, so the
        /// default of Info hides only Trace.
        /// </summary>
        public enum LogLevel
        {
            Trace = 0,
            Info,
            Warn,
            Error,
            Fatal
        }
    }
}
