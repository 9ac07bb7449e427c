// Stand-in for Utage's AdvEngine and its data, parameter, page, config and UI managers (Utage).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Utage
{
    /// <summary>
    /// Plays scenario sheets: tab-separated text whose first row names the columns (Command, Arg1..., Text).
    /// Sheets are the TextAssets in Scenarios (the sheet name is the asset's name) or added by LoadScenario.
    /// JumpScenario starts at a "*Label" row; Update runs the rows from there (see AdvScenarioPlayer).
    /// </summary>
    public class AdvEngine : MonoBehaviour
    {
        public List<TextAsset> Scenarios = new List<TextAsset>();

        [NonSerialized] bool booted_;
        [NonSerialized] AdvCustomCommandManager[] customCommandManagers_ = new AdvCustomCommandManager[0];
        [NonSerialized] readonly AdvDataManager dataManager_ = new AdvDataManager();

        public AdvEngine() { ScenarioPlayer = new AdvScenarioPlayer(this); }

        [field: NonSerialized] public AdvScenarioPlayer ScenarioPlayer { get; }
        [field: NonSerialized] public AdvParamManager Param { get; } = new AdvParamManager();
        [field: NonSerialized] public AdvPage Page { get; } = new AdvPage();
        [field: NonSerialized] public AdvConfig Config { get; } = new AdvConfig();
        [field: NonSerialized] public AdvUiManager UiManager { get; } = new AdvUiManager();

        /// <summary>Sheets load synchronously, so the engine is never loading.</summary>
        public bool IsLoading => false;

        public bool IsEndScenario => ScenarioPlayer.IsEndScenario;

        public AdvDataManager DataManager
        {
            get { dataManager_.Load(Scenarios); return dataManager_; }
        }

        /// <summary>Adds a sheet given as tab-separated text (first row: column names).</summary>
        public void LoadScenario(string tsv, string sheetName = "Scenario")
        {
            Scenarios.Add(new TextAsset(tsv) { name = sheetName });
        }

        /// <summary>Plays from the label (with or without its leading '*'); the rows run from the next Update.</summary>
        public void JumpScenario(string label)
        {
            Boot();
            var data = DataManager.FindScenarioData(label);
            if (data == null)
            {
                Debug.LogError($"Utage: scenario label not found: {label}");
                ScenarioPlayer.End();
                return;
            }
            ScenarioPlayer.Jump(data, data.Labels[AdvDataManager.LabelName(label)]);
        }

        void Start() => Boot();

        void Update() => ScenarioPlayer.Update();

        void Boot()
        {
            if (booted_) return;
            booted_ = true;
            customCommandManagers_ = GetComponentsInChildren<AdvCustomCommandManager>(true);
            foreach (var m in customCommandManagers_) m.OnBootInit();
        }

        internal void OnScenarioEnd()
        {
            foreach (var m in customCommandManagers_) if (m) m.OnClear();
        }
    }

    public class AdvDataManager
    {
        readonly List<AdvScenarioData> scenarios_ = new List<AdvScenarioData>();
        int loaded_;

        public AdvSettingDataManager SettingDataManager { get; } = new AdvSettingDataManager();

        internal static string LabelName(string label) => (label ?? "").TrimStart('*');

        internal void Load(List<TextAsset> sheets)
        {
            for (; loaded_ < sheets.Count; loaded_++)
                scenarios_.Add(new AdvScenarioData(new StringGrid(sheets[loaded_].name, sheets[loaded_].text)));
        }

        /// <summary>The scenario that holds the label, or null.</summary>
        public AdvScenarioData FindScenarioData(string label)
        {
            var name = LabelName(label);
            return scenarios_.Find(s => s.Labels.ContainsKey(name));
        }
    }

    public class AdvScenarioData
    {
        internal readonly StringGrid Grid;
        internal readonly Dictionary<string, int> Labels = new Dictionary<string, int>();
        readonly Dictionary<int, AdvCommand> commands_ = new Dictionary<int, AdvCommand>();

        internal AdvScenarioData(StringGrid grid)
        {
            Grid = grid;
            for (int i = 0; i < grid.Rows.Count; i++)
            {
                var id = grid.Rows[i].Cell(nameof(AdvColumnName.Command));
                if (id.StartsWith("*")) Labels[AdvDataManager.LabelName(id)] = i;
            }
        }

        /// <summary>The custom command of row i, made once through AdvCommandParser; null when no handler knows its id.</summary>
        internal AdvCommand Command(int i, string id, AdvSettingDataManager settings)
        {
            if (!commands_.TryGetValue(i, out var c))
                commands_[i] = c = AdvCommandParser.CreateCustomCommand(id, Grid.Rows[i], settings);
            return c;
        }
    }

    public class AdvParamManager
    {
        readonly Dictionary<string, object> values_ = new Dictionary<string, object>();

        public void SetParameter(string key, object value) => values_[key] = value;
        public void SetParameterString(string key, string value) => values_[key] = value;

        public T GetParameter<T>(string key)
        {
            if (!values_.TryGetValue(key, out var v)) return default;
            return v is T t ? t : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>Replaces &lt;param=key&gt; in a text with the parameter's value.</summary>
        internal string ReplaceTags(string text) =>
            Regex.Replace(text, "<param=([^>]*)>", m => values_.TryGetValue(m.Groups[1].Value, out var v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : m.Value);
    }

    public class AdvPage
    {
        /// <summary>True while a text row waits for the page to be sent on.</summary>
        public bool IsWaitInput { get; internal set; }

        public void InputSendMessage() => IsWaitInput = false;
    }

    public class AdvConfig
    {
        public bool IsSkip { get; set; }
        public bool IsSkipUnread { get; set; }
    }

    public class AdvUiManager
    {
        public bool IsShowingMessageWindow { get; private set; }
        public void ShowMessageWindow() => IsShowingMessageWindow = true;
    }
}
