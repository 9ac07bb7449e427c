// Stand-in for Utage's AdvCommand, AdvColumnName, AdvCommandParser, AdvCustomCommandManager and AdvSettingDataManager (Utage).
using System;
using System.Globalization;
using UnityEngine;

namespace Utage
{
    public enum AdvColumnName
    {
        Command, Arg1, Arg2, Arg3, Arg4, Arg5, Arg6, WaitType, Text, Arg7, Arg8, Arg9,
    }

    /// <summary>One command row of a scenario sheet. The engine calls DoCommand once, then waits while Wait returns true.</summary>
    public abstract class AdvCommand
    {
        protected AdvCommand(StringGridRow row) { RowData = row; }

        public StringGridRow RowData { get; }

        public abstract void DoCommand(AdvEngine engine);

        public virtual bool Wait(AdvEngine engine) => false;

        /// <summary>The cell converted to T; throws when it is empty or does not convert.</summary>
        public T ParseCell<T>(AdvColumnName column)
        {
            var s = RowData.Cell(column.ToString());
            if (TryConvert(s, out T value)) return value;
            throw new FormatException($"{RowData.ToStringOfFileSheetLine()} {column}: \"{s}\" is not a {typeof(T).Name}");
        }

        /// <summary>False when the cell is empty or does not convert to T.</summary>
        public bool TryParseCell<T>(AdvColumnName column, out T value) => TryConvert(RowData.Cell(column.ToString()), out value);

        static bool TryConvert<T>(string s, out T value)
        {
            value = default;
            if (string.IsNullOrEmpty(s)) return false;
            var t = typeof(T);
            try
            {
                value = (T)(t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
            {
                return false;
            }
        }
    }

    public static class AdvCommandParser
    {
        public delegate void CreateCustomCommandFromID(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command);

        /// <summary>Asked for every command id that is not built in; a handler sets command for the ids it knows.</summary>
        public static CreateCustomCommandFromID OnCreateCustomCommandFromID;

        internal static AdvCommand CreateCustomCommand(string id, StringGridRow row, AdvSettingDataManager dataManager)
        {
            AdvCommand command = null;
            OnCreateCustomCommandFromID?.Invoke(id, row, dataManager, ref command);
            return command;
        }
    }

    /// <summary>Components under the engine's object: OnBootInit when the engine boots, OnClear when a scenario ends.</summary>
    public abstract class AdvCustomCommandManager : MonoBehaviour
    {
        public abstract void OnBootInit();
        public abstract void OnClear();
    }

    public class AdvSettingDataManager
    {
    }
}
