// Stand-in for CRI ADX2's CriAtom, CriAtomCueSheet and CriAtomExAcb (CriWare): cue sheets are kept by name; no sound.
using System;
using System.Collections.Generic;

namespace CriWare
{
    public class CriAtom
    {
        static readonly Dictionary<string, CriAtomCueSheet> sheets_ = new Dictionary<string, CriAtomCueSheet>();

        public static CriAtom instance { get; } = new CriAtom();

        public string acfFile = "";
        public bool acfIsLoading;
        public CriAtomCueSheet[] cueSheets = new CriAtomCueSheet[0];

        /// <summary>Sheets load at once, so none is ever loading.</summary>
        public static bool CueSheetsAreLoading => false;

        public static bool IsEnableBusAnalyzer { get; private set; }

        /// <summary>Adds the sheets listed in cueSheets.</summary>
        public void Setup()
        {
            foreach (var s in cueSheets) Add(s.name, s.acbFile, s.awbFile, null);
        }

        /// <summary>awbBinder stands for CriFsBinder, which src only passes as null.</summary>
        public static CriAtomCueSheet AddCueSheet(string name, byte[] acbData, string awbFile, object awbBinder = null) => Add(name, "", awbFile, acbData);

        static CriAtomCueSheet Add(string name, string acbFile, string awbFile, byte[] acbData)
        {
            var sheet = new CriAtomCueSheet { name = name, acbFile = acbFile, awbFile = awbFile, acb = new CriAtomExAcb { data = acbData } };
            sheets_[name] = sheet;
            return sheet;
        }

        public static void RemoveCueSheet(string name) => sheets_.Remove(name);

        public static CriAtomCueSheet GetCueSheet(string name) => sheets_.TryGetValue(name, out var s) ? s : null;

        public static CriAtomExAcb GetAcb(string cueSheetName) => GetCueSheet(cueSheetName)?.acb;

        public static void SetCategoryVolume(string name, float volume) => CriAtomExCategory.SetVolume(name, volume);

        public static void SetBusAnalyzer(bool sw) => IsEnableBusAnalyzer = sw;

        /// <summary>No sound is made, so every level reads silent.</summary>
        public static CriAtomExAsr.BusAnalyzerInfo GetBusAnalyzerInfo(string busName) =>
            new CriAtomExAsr.BusAnalyzerInfo { numChannels = 8, peakLevels = new float[8] };
    }

    [Serializable]
    public class CriAtomCueSheet
    {
        public string name = "";
        public string acbFile = "";
        public string awbFile = "";
        [NonSerialized] public CriAtomExAcb acb;
    }

    public class CriAtomExAcb
    {
        internal byte[] data;

        /// <summary>The cue table is not read, so every named cue counts as present.</summary>
        public bool Exists(string cueName) => !string.IsNullOrEmpty(cueName);
    }
}
