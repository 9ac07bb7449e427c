     /*
      * Debug overlay that tints a figure's whole avatar by its action timing state while the
      * static Display flag is on. Start fills a color table. Each frame, Update turns the figure's
      * two frame-over flags into a color key and paints every material through the avatar's
      * material painter.
      */
     using System;
using System.Collections.Generic;
using Quabetro.ShaderBase;
using Game;
using UnityEngine;
using Object = UnityEngine.Object;

public class FigureMovingChecker : FigureCommandResponseHandler
{
    /// <summary>
    /// Rim value passed to SetAllColor with the debug color.
    /// </summary>
    public float Rim_ = 0.01f;
    public static bool Display = false;
    
    private SortedDictionary<DebugColorType, Color> colors_ = new (); 
    
    private void Start()
    {
        colors_.Add(DebugColorType.COLOE_RED, Color.red);
        colors_.Add(DebugColorType.COLOE_YELLOW, Color.yellow);
        colors_.Add(DebugColorType.COLOE_BLUE, Color.blue);
    }

    private void Update()
    {
        if (!Display)
            return;
        
        // Start must have filled colors_ before this lookup runs.
        DebugColorType type = GetColor(figureData_.IsActionFrameOver, figureData_.IsActionRecoveryFrameOver);
        var color = colors_[type];
        figure_.Avatar.MaterialPainter.SetAllColor(color, Rim_);
    }

    private DebugColorType GetColor(bool isActionFrameOver, bool isActionRecoveryOver)
    {
        DebugColorType type = DebugColorType.COLOE_NONE;
        
        // Both flags set gives blue. Only the action frame over gives yellow. Neither flag gives
        // red. Each check also needs the type to still be NONE, so the first match wins.
        if (type == DebugColorType.COLOE_NONE 
            && isActionFrameOver && isActionRecoveryOver)
        {
            type = DebugColorType.COLOE_BLUE;
        }
        
        if (type == DebugColorType.COLOE_NONE 
            && isActionFrameOver && !isActionRecoveryOver)
        {
            type = DebugColorType.COLOE_YELLOW;
        }
        
        if (type == DebugColorType.COLOE_NONE 
            && !isActionFrameOver && !isActionRecoveryOver)
        {
            type = DebugColorType.COLOE_RED;
        }

        return type;
    }
    
    
    private enum DebugColorType
    {
        COLOE_NONE = -1,
        COLOE_RED,
        COLOE_YELLOW,
        COLOE_BLUE,
    }
}
