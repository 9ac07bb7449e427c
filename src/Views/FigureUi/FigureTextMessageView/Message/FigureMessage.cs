/*
 * Abstract base for messages shown over a figure, built from a BaseInfo that supplies the view
 * model, the figure and named anchor transforms. The protected accessors read through info_ on
 * every access, so they reflect whatever info_ currently holds. Subclasses hook their events in
 * SetSubscribe and can place messages at anchors found by tryGetSpecialPosition.
 */
using Game;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Views.FigureUi.FigureTextMessageView.Message
{
    public abstract class FigureMessage
    {
        protected BaseInfo info_;
        protected IFigureViewModel figureViewModel_ => info_.FigureViewModel;
        protected IReadOnlyFigureModel figureData_ => figureViewModel_.Figure;
        protected IReadOnlyFigure figure_ => info_.Figure;

        [Serializable]
        public class BaseInfo
        {
            public IFigureViewModel FigureViewModel;
            public IReadOnlyFigure Figure;
            /// <summary>
            /// Searched by GameObject name in tryGetSpecialPosition.
            /// </summary>
            [SerializeField, Label("位置情報のリスト"), AllowNesting]
            public List<Transform> SpecialPositionList;
        }

        /// <summary>
        /// 大体の情報はこのクラスにしか必要ないと思うので作ったクラスです
        /// </summary>
        [Serializable]
        public class CommonInfo : BaseInfo
        {
            /// <summary>
            /// Used by LifeStatusMessage for the death icon: DyingIcon when the figure can still
            /// revive, DiedIcon otherwise.
            /// </summary>
            [Label("LPはまだあるアイコン"), AllowNesting, ShowAssetPreview(64, 64)] public Sprite DyingIcon;
            [Label("LPがないアイコン"), AllowNesting, ShowAssetPreview(64, 64)] public Sprite DiedIcon;
        }

        public FigureMessage(BaseInfo info)
          => info_ = info;

        public abstract void SetSubscribe();

        /// <summary>
        /// 特殊位置を調べる関数
        /// </summary>
        /// <param name="positionName">location名</param>
        /// <param name="result">取得したTransformの値</param>
        /// <returns>取得できたかどうかのフラグ</returns>
        protected bool tryGetSpecialPosition(string positionName, out Transform result)
        {
            result = null;
            // Takes the first transform whose name matches, so if names repeat the earlier entry
            // wins. If nothing matches, result stays null and the method returns false.
            if (info_.SpecialPositionList.Any(p => p.name.Equals(positionName)))
            {
                result = info_.SpecialPositionList.FirstOrDefault(p => p.name.Equals(positionName));
            }
            return result != null;
        }
    }
}
