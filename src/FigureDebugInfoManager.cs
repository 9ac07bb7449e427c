/*
 * Keeps one shared list of FigureDebugInfo entries through the static Instance; Reset
 * re-initializes each registered entry and then sets the shared default display type.
 */
using System.Collections.Generic;

public class FigureDebugInfoManager {
    public static FigureDebugInfoManager Instance { get; private set; } = new FigureDebugInfoManager();

    private List<FigureDebugInfo> figureDebugInfoList_ = new List<FigureDebugInfo>();

    public void Add(FigureDebugInfo figureDebugInfo) {
        figureDebugInfoList_.Add(figureDebugInfo);
    }

    public void Remove(FigureDebugInfo figureDebugInfo) {
        figureDebugInfoList_.Remove(figureDebugInfo);
        // The 3D UI camera is dropped once no entries remain.
        if (figureDebugInfoList_.Count == 0) {
            Billboard.UiCamera3D = null;
        }
    }

    public void Reset() {
        foreach (var info in figureDebugInfoList_) {
            info.Initialize();
        }

        // Set even when the list is empty, so the default is restored whatever was registered.
        FigureDebugInfo.StaticDefaultDisplayDataType = FigureDebugInfo.DisplayDataType.DISPLAY_DATA_NOCE;
    }
}
