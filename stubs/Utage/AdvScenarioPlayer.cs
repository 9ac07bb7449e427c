// Stand-in for Utage's AdvScenarioPlayer (Utage): runs the rows of a scenario sheet in order.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
    [Serializable]
    public class AdvCommandEvent : UnityEvent<AdvCommand>
    {
    }

    /// <summary>
    /// Rows: "*Label" marks a label; a row with an empty Command and a Text prints "Arg1: Text" and waits
    /// for AdvPage.InputSendMessage (or skip); "Jump" (Arg1 label), "EndScenario" and "Param" (Arg1
    /// key=value) are built in; any other id is made through AdvCommandParser, passed to OnBeginCommand,
    /// then DoCommand, and waited on while its Wait returns true. Nothing runs while paused. The scenario
    /// ends after its sheet's last row.
    /// </summary>
    public class AdvScenarioPlayer
    {
        readonly AdvEngine engine_;
        readonly HashSet<StringGridRow> read_ = new HashSet<StringGridRow>();
        AdvScenarioData scenario_;
        int next_;
        AdvCommand waiting_;
        bool textRead_;

        internal AdvScenarioPlayer(AdvEngine engine) { engine_ = engine; }

        public AdvCommandEvent OnBeginCommand { get; } = new AdvCommandEvent();
        public bool IsEndScenario { get; set; } = true;
        public bool IsPausing { get; private set; }

        public void Pause() => IsPausing = true;
        public void Resume() => IsPausing = false;

        internal void Jump(AdvScenarioData scenario, int labelRow)
        {
            scenario_ = scenario;
            next_ = labelRow + 1;
            waiting_ = null;
            engine_.Page.IsWaitInput = false;
            IsPausing = false;
            IsEndScenario = false;
        }

        internal void End()
        {
            bool wasPlaying = !IsEndScenario;
            scenario_ = null;
            waiting_ = null;
            engine_.Page.IsWaitInput = false;
            IsEndScenario = true;
            if (wasPlaying) engine_.OnScenarioEnd();
        }

        internal void Update()
        {
            var config = engine_.Config;
            while (!IsEndScenario && !IsPausing)
            {
                if (waiting_ != null)
                {
                    if (waiting_.Wait(engine_)) return;
                    waiting_ = null;
                }
                if (engine_.Page.IsWaitInput)
                {
                    if (!config.IsSkip || !config.IsSkipUnread && !textRead_) return;
                    engine_.Page.IsWaitInput = false;
                }
                if (next_ >= scenario_.Grid.Rows.Count) { End(); return; }
                Run(next_++);
            }
        }

        void Run(int i)
        {
            var row = scenario_.Grid.Rows[i];
            var id = row.Cell(nameof(AdvColumnName.Command));
            if (id.StartsWith("*") || id.StartsWith("//")) return;
            switch (id)
            {
                case "":
                    var text = row.Cell(nameof(AdvColumnName.Text));
                    if (text.Length == 0) return;
                    var name = row.Cell(nameof(AdvColumnName.Arg1));
                    text = engine_.Param.ReplaceTags(text);
                    // Dialogue goes to the console only, where Utage shows it through its page and
                    // message window.
                    Console.WriteLine(name.Length > 0 ? $"{name}: {text}" : text);
                    textRead_ = !read_.Add(row);
                    engine_.Page.IsWaitInput = true;
                    return;
                case "Jump":
                    engine_.JumpScenario(row.Cell(nameof(AdvColumnName.Arg1)));
                    return;
                case "EndScenario":
                    End();
                    return;
                case "Param":
                    var expr = row.Cell(nameof(AdvColumnName.Arg1));
                    int eq = expr.IndexOf('=');
                    if (eq > 0) engine_.Param.SetParameter(expr.Substring(0, eq).Trim(), ParamValue(expr.Substring(eq + 1).Trim()));
                    return;
            }
            var command = scenario_.Command(i, id, engine_.DataManager.SettingDataManager);
            if (command == null)
            {
                Debug.LogWarning($"Utage: {row.ToStringOfFileSheetLine()} unknown command {id}");
                return;
            }
            waiting_ = command;
            OnBeginCommand.Invoke(command);
            command.DoCommand(engine_);
        }

        static object ParamValue(string s)
        {
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2);
            if (bool.TryParse(s, out var b)) return b;
            if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) return n;
            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return f;
            return s;
        }
    }
}
