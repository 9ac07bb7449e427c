using AnimationEventSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AnimatorTool
{
    /// <summary>
    /// アニメーションイベント管理用取得情報
    /// </summary>
    public abstract class EventClipInfoGetter
    {
        /// <summary>
        /// すべての管理するアニメーションイベントステートマシン
        /// </summary>
        private List<LayerAnimationEventMachine> allMachineCache_;
        /// <summary>
        /// アニメーションを動かすAnimator の Layer ステート情報
        /// </summary>
        public AnimatorStateInfo StateInfo;
        /// <summary>
        /// 対象のステートマシン
        /// </summary>
        private LayerAnimationEventMachine machineInstance_;
        /// <summary>
        /// 機体のID
        /// </summary>
        private int machineInstanceId_ => machineInstance_.GetInstanceID();
        /// <summary>
        /// 処理を行うべきアニメーションの情報
        /// </summary>
        public List<AnimatorClipInfo> ToDoEventClipList = new();
        
        /// <summary>
        /// 再生中Clip リスト
        /// </summary>
        private List<AnimatorClipInfo> playingClipList_ = new();
        /// <summary>
        /// Clip チェック用リスト
        /// </summary>
        private List<AnimatorClipInfo> checkListCache_ = new();
        /// <summary>
        /// 他レイヤーのClipがどんなものかを見るためのリスト
        /// </summary>
        private List<AnimatorClipInfo> executeInOtherLayerClips_ = new();

        public EventClipInfoGetter(LayerAnimationEventMachine selfMachine)
        {
            // This machine's Menu decides which other layers are compared, and its instance ID
            // decides where that comparison stops.
            machineInstance_ = selfMachine;
        }

        /// <summary>
        /// 情報を更新する
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="selfLayerIndex"></param>
        public void Update(Animator animator, int selfLayerIndex)
        {
            // Filled on the first Update only, so behaviours added to the Animator later are not
            // seen by this instance.
            allMachineCache_ ??= animator.GetBehaviours<LayerAnimationEventMachine>().ToList();
            
            setToDoEventClipList(animator, selfLayerIndex);
            StateInfo = getStateInfo(animator, selfLayerIndex);
        }

        /// <summary>
        /// 処理を行うべきアニメーションの情報を設定する
        /// <remarks>
        /// 再生中のアニメが2つあり別の機体Menuの状態だった場合にアニメのイベントが二つ取られるようになってしまうので
        /// そのバグを防止するための処理も含まれている
        /// </remarks>
        /// </summary>
        private void setToDoEventClipList(Animator animator, int selfLayerIndex)
        {
            // Own layer's clips go into playingClipList_, which the following steps narrow down in
            // place.
            getClipInfo(animator, selfLayerIndex, playingClipList_);
            
            // 再生中のアニメの中から Clip(アニメクリップデータ) が null の場合は削除する
            filterNoneClipInResult_();

            // The index i serves as both the layer index passed to getClipInfo and the position in
            // allMachineCache_.
            for (int i = 0; i < animator.layerCount; i++)
            {
                // If the Animator has more layers than cached machines, the loop stops at the end
                // of the cache.
                if (allMachineCache_.Count <= i)
                    break;
                
                var machine = allMachineCache_[i];
                // Only machines before this one in the cache are compared. When two layers on the
                // same Menu play one clip, the earlier layer keeps it and the later one drops it.
                if (machine.GetInstanceID() == machineInstanceId_)
                    break;

                // Layers whose machine has a different Menu never remove clips from this one.
                if (machine.Menu != machineInstance_.Menu)
                    continue;
                
                executeInOtherLayerClips_.Clear();
                getClipInfo(animator, i, executeInOtherLayerClips_);
                // Example: own clips [A, B] and an earlier same-Menu layer playing [A] leave [B].
                exceptInOtherList(executeInOtherLayerClips_);
            }
            
            cloneClipInfoList(playingClipList_, ToDoEventClipList);
        }

        /// <summary>
        /// 再生中のアニメからClip(アニメクリップデータ)が null の場合は削除する
        /// </summary>
        private void filterNoneClipInResult_()
        {
            // The contents are copied to checkListCache_ first so that playingClipList_ can be
            // cleared and rebuilt without allocating a new list.
            checkListCache_.Clear();
            foreach (var clipInfo in playingClipList_)
            {
                checkListCache_.Add(clipInfo);
            }

            playingClipList_.Clear();
            foreach (var checkClipInfo in checkListCache_)
            {
                if (checkClipInfo.clip != null)
                {
                    playingClipList_.Add(checkClipInfo);
                }
            }
        }
        
        /// <summary>
        /// 引数分のClipListを除く
        /// </summary>
        private void exceptInOtherList(List<AnimatorClipInfo> otherList)
        {
            checkListCache_.Clear();
            foreach (var clipInfo in playingClipList_)
            {
                checkListCache_.Add(clipInfo);
            }

            playingClipList_.Clear();
            foreach (var checkClipInfo in checkListCache_)
            {
                bool addFlag = true;
                foreach (var other in otherList)
                {
                    // Clips are matched by UnityEngine.Object equality, so any entry of the same
                    // clip is removed regardless of its weight.
                    if(other.clip == checkClipInfo.clip)
                    {
                        addFlag = false;
                        break;
                    }
                }

                if (addFlag)
                {
                    playingClipList_.Add(checkClipInfo);
                }
            }
        }

        /// <summary>
        /// AnimatorClipInfo は UnityObject ではないので cloneを書いておく
        /// </summary>
        private void cloneClipInfoList(List<AnimatorClipInfo> sourceList, List<AnimatorClipInfo> targetList)
        {
            // The target is cleared first, so an empty source leaves an empty target.
            targetList.Clear();
            foreach (var info in sourceList)
            {
                targetList.Add(info);
            }
        }

        /// <summary>
        /// Clip 情報を取得する
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="layerIndex"></param>
        /// <param name="outputContainer">アウトプット用のコンテナ、動いているClip情報の結果</param>
        protected abstract void getClipInfo(Animator animator, int layerIndex, List<AnimatorClipInfo> outputContainer);

        /// <summary>
        /// アニメーションステート情報の取得   
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="layerIndex"></param>
        /// <returns></returns>
        protected abstract AnimatorStateInfo getStateInfo(Animator animator, int layerIndex);
    }
}
