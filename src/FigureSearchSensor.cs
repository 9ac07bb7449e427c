/*
 * Builds the list of figures around a figure, each with distance, whether it is within the search
 * angle and whether the view to it is unobstructed, and hands it to the view model on every sensor
 * update. The search radius is the figure's search range. Optional debug painters draw the normal
 * and infight search area under the figure; they are created on request or when the figure matches
 * the debug figure types, and redrawn whenever range or angle changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterSystem;
using Game;
using UniRx;
using UnityEngine;

public class FigureSearchSensor : FigureSensor {
    #region debug

    public static FigureType DebugDrawFigureType1 = FigureType.NoneFigureType;
    public static FigureType DebugDrawFigureType2 = FigureType.NoneFigureType;
    public static FigureType DebugDrawFigureType3 = FigureType.NoneFigureType;

    #endregion
    
    /// <summary>
    /// The three debug types are combined with OR, so a figure matching any of them gets debug
    /// drawing.
    /// </summary>
    protected FigureType debugDrawFigureType_ => DebugDrawFigureType1 | DebugDrawFigureType2 | DebugDrawFigureType3;

    private SearchRangePainter normalSearchRangePainter_ = null;
    private SearchRangePainter infightSearchRangePainter_ = null;

    private Dictionary<int, AroundSearchData> targets_ = new Dictionary<int, AroundSearchData>();

    protected override LayerMask sensorLayerMask_ => LayerTagPack.PushBoxLayerMask;

    /// <summary>
    /// Line-of-sight rays start at the head part when the avatar has one, and at the figure center
    /// otherwise.
    /// </summary>
    private Vector3 passingLineStartPos {
        get {
            if (figure_.Avatar.TryGetParts(AvatarPartsInfo.AvatarPartsType.Head,out var headTransform)) {
                return headTransform.position;
            }
            return figure_.CenterPosition;
        }
    }

    protected override float getRadius() => figureData_.SearchInfo.Range;

    protected override void afterInit()
    {
        if (figureData_.IsPlayer && QuabetroSetting.ShowSearchRange) {
            this.gameObject.AddComponent<SearchTargetDebug>();
        }

        if (figureData_.ContainsFigureType(debugDrawFigureType_)) {
            addDebugSearchInfo();
        }
    }

    public override void SetupSubscribe() {
        var rangeChanges = figureData_.ObserveEveryValueChanged(f => f.SearchInfo.Range);
        var angleChanges = figureData_.ObserveEveryValueChanged(f => f.SearchInfo.Angle);
        // The emitted value is ignored; any change to range or angle just redraws from the current
        // search info.
        Observable.Merge(rangeChanges, angleChanges).Subscribe(onChangeSearchRange).AddTo(gameObject);
    }

    private void onChangeSearchRange(float a) {
        // Works only while both painters exist, and shows the infight painter or the normal one
        // depending on the infight state, hiding the other.
        if (infightSearchRangePainter_ != null && normalSearchRangePainter_ != null) {
            var searchInfo = figureData_.SearchInfo;

            if (figureData_.Infight) {
                infightSearchRangePainter_.SettingSearchInfo(searchInfo.Range, searchInfo.Angle);
                infightSearchRangePainter_.gameObject.SetActiveEx(true);
                normalSearchRangePainter_.gameObject.SetActiveEx(false);
            }
            else {
                normalSearchRangePainter_.SettingSearchInfo(searchInfo.Range, searchInfo.Angle);
                normalSearchRangePainter_.gameObject.SetActiveEx(true);
                infightSearchRangePainter_.gameObject.SetActiveEx(false);
            }
        }
    }

    private bool hasInArea(Transform target) {
        if (figureData_.SearchInfo.Range == 0 || figureData_.SearchInfo.Angle == 0) {
            return false;
        }
        // Compares the full angle between facing and target direction with Angle: with Angle 45, a
        // target 30 degrees off forward is in sight, one at 60 is not. Height differences count
        // toward the angle.
        return Vector3.Angle((target.position - transform.position).normalized, transform.forward) <= figureData_.SearchInfo.Angle;
    }

    private bool passingLineOfFire(Collider target) {
        //視線上の者
        var hits = getRayHitsBetweenTarget(passingLineStartPos, target, LayerTagPack.VisibilityTargetLayerMask);
        //target検知しているか
        var result = hits.All(hit =>
            hit.transform.gameObject.IsFigure() || hit.transform.gameObject.IsEnvironmentObj() || hit.transform.IsTransparentWall()
        );

        if (debugDrawFigureType_ != FigureType.NoneFigureType) {
            if (figureData_.ContainsFigureType(debugDrawFigureType_)) {
                var center = target.bounds.center;
                var opColor = result ? Color.green : Color.red;
                Debug.DrawLine(passingLineStartPos, center, opColor);
            }
        }

        return result;
    }

    protected override void updateViewModel(IEnumerable<Collider> colliders) {
        targets_.Clear();

        // Before the figure's first infight, a template flag can treat every target as visible
        // without casting rays.
        bool isDisableLineOfSightUntilFirstInfight 
            = figureData_.Record.InfightCount == 0
              && figureData_.Template.SearchInfo.DisableLineOfSightUntillFirstInfight;
        
        foreach (var c in colliders) {
            if (c.gameObject.TryGetFigureByFigureTag(out var figure)) {
                //視線に遮る障害物がないか
                var passing = isDisableLineOfSightUntilFirstInfight ||  passingLineOfFire(c);
                
                // Keyed by figure id, so several colliders of one figure leave a single entry,
                // from the last one seen.
                targets_[figure.FigureId] = new AroundSearchData() {
                    FigureId = figure.FigureId,
                    IsVisible = passing,
                    InSight = hasInArea(c.transform),
                    Distance = Vector3.Distance(c.transform.position, transform.position),
                };
            }
        }

        figureViewModel_.UpdateSearchedFigure(targets_.Values);
    }

    private void addDebugSearchInfo() {
        if (normalSearchRangePainter_ is null) {
            normalSearchRangePainter_ = createSearchRangePainter("Normal");
        }

        if (infightSearchRangePainter_ is null) {
            infightSearchRangePainter_ = createSearchRangePainter("Infight");
        }
    }

    public void DrawDebugSearchInfo() {
        addDebugSearchInfo();
        onChangeSearchRange(0);
    }

    /// <summary>
    /// Destroys both painters and nulls the fields, so a later DrawDebugSearchInfo creates fresh
    /// ones.
    /// </summary>
    public void NotDrawDrawDebugSearchInfo() {
        if (infightSearchRangePainter_ != null) {
            GameObject.Destroy(infightSearchRangePainter_.gameObject);
        }
        if (normalSearchRangePainter_ != null) {
            GameObject.Destroy(normalSearchRangePainter_.gameObject);
        }

        infightSearchRangePainter_ = null;
        normalSearchRangePainter_ = null;
    }

    private SearchRangePainter createSearchRangePainter(string name) {
        var painterObject = new GameObject("searchInfo["+ name +"]");
        painterObject.transform.SetParent(figure_.Transform);
        painterObject.transform.localEulerAngles = Vector3.zero;
        // Painters start inactive, 0.1 above the figure's origin with its rotation;
        // onChangeSearchRange activates one of them.
        painterObject.transform.localPosition = Vector3.up * 0.1f;
        var painter = painterObject.AddComponent<SearchRangePainter>();
        painterObject.SetActive(false);
        return painter;
    }
}
