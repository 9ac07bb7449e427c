/*
 * Switches this object's direct children on and off around the player, whose x and z come from
 * AudioSystem.Instance.WorldPosition, by the mode picked in the inspector. When mode changes,
 * Update caches the children whose names are not in the ignore list and builds a grid table that
 * maps each occupied cell to the children of that cell and its eight neighbours; switching to None
 * re-enables every cached child and drops the cache. A timer then runs the work about twelve times
 * a second: Distance checks a few children per tick in turn, and Area swaps the visible set only
 * when the player's cell changes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Scrmizu;
using UniRx;
using static UnityEngine.Mathf;

public class GameObjectActiveManager : MonoBehaviour
{
    //  ***** 計算アルゴリズム *****
    public enum ExecuteMode
    {
        None = 0,
        Distance = 1,
        Area = 2
    }

    //  ***** 距離のうち何回か探索したか ****
    int distanceCrawlIndex_;
    // エリアテーブル
    Dictionary<Vector2Int, int[]> areaTable_;
    // 現在アクティブの座標
    Vector2Int? areaActivePosition_;

    //  プロパティ
    float areaMinWidth_;
    /// <summary>
    /// Together with areaMinWidth_, the smallest child x and z, which act as the grid origin in
    /// both the table build and the player lookup.
    /// </summary>
    float areaMinHeight_;
    /// <summary>
    /// Number of cells the x and z spans split into at areaDivisionsSize each, at least 1; the cell
    /// formulas divide by these counts.
    /// </summary>
    int areaBlockWidth_;
    int areaBlockHeight_;

    //  ignoreGameObjectNames_のオブジェクトの名前を取得して','で区切る
    [SerializeField]
    private string ignoreGameObjectNames = "Block";
    //  計算するアルゴリズム
    [SerializeField]
    private ExecuteMode mode = ExecuteMode.None;
    //  前回いた計算するアルゴリズム
    private ExecuteMode oldMode_ = ExecuteMode.None;

    [Header("--- Distance ---")]

    //  プレイヤー周りの範囲
    //      ここら辺はプレイヤーの処理適用の範囲と被る予定 
    [SerializeField]
    private float distanceTargetArea = 700f;
    //  一回の実行での計算する子オブジェクトの数
    [SerializeField]
    private int distanceCrawlOneLoopCount = 20;


    [Header("--- Area ---")]
    //  エリアのの横幅
    //      500input ・・・ 横500
    [SerializeField]
    private float areaDivisionsSize = 7f;

    [Header("--- Information ---")]
    //  シーン上の子オブジェクトのキャッシュ
    private GameObject[] childGameObjects_;
    private int childGameObjectLength_;

    [Header("--- Timer ---")]
    [SerializeField]
    private float CrawlFrameTimer = 1f / 12f;
    /// <summary>
    /// Countdown to the next work tick; a mode change resets it to 0 so the first tick runs in that
    /// same frame.
    /// </summary>
    private float CrawlFrameTime_ = 0f;

    void Update()
    {
        if (mode != oldMode_)
        {
            oldMode_ = mode;
            if (mode == ExecuteMode.None)
            {
                // Leaving the managed modes re-enables every cached child before the cache and
                // table are dropped, so nothing is left hidden.
                for (int i = 0; i < childGameObjectLength_; i++)
                {
                    childGameObjects_[i].SetActive(true);
                }
                childGameObjects_ = null;
                childGameObjectLength_ = 0;
                areaTable_ = null;
            }
            else
            {
                //  初期化
                {
                    //  エリア計算
                    areaMinWidth_ = float.MaxValue;
                    float areaMaxWidth = float.MinValue;
                    areaMinHeight_ = float.MaxValue;
                    float areaMaxHeight = float.MinValue;

                    var ignoreObjName = ignoreGameObjectNames.Split(',');
                    // Trimming lets "A, B" match both A and B; Array.IndexOf then needs an exact,
                    // case-sensitive name.
                    var ignoreObjNameTrim = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(ignoreObjName, p => p.Trim()));
                    List<GameObject> children = new List<GameObject>();
                    var objCount = transform.childCount;
                    // Only direct children are scanned, so grandchildren are never cached or
                    // toggled here.
                    for (var i = 0; i < objCount; i++)
                    {
                        var child = transform.GetChild(i).gameObject;
                        //  もし無視オブジェクトの名前に含まれていたら飛ばす
                        if (System.Array.IndexOf(ignoreObjNameTrim, child.gameObject.name) != -1)
                        {
                            continue;
                        }
                        children.Add(child);
                        //  領域の計算のための最大最小値計算
                        {
                            areaMinWidth_ = Mathf.Min(areaMinWidth_, child.transform.position.x);
                            areaMaxWidth = Mathf.Max(areaMaxWidth, child.transform.position.x);
                            areaMinHeight_ = Mathf.Min(areaMinHeight_, child.transform.position.z);
                            areaMaxHeight = Mathf.Max(areaMaxHeight, child.transform.position.z);
                        }
                    }
                    childGameObjects_ = children.ToArray();
                    childGameObjectLength_ = children.Count;

                    //  ***** 範囲ごとに分けたオブジェクトをテーブルに挿入する ****
                    {
                        //  ***** ブロックたちの長さ ****
                        areaBlockWidth_ = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(areaMaxWidth - areaMinWidth_) / areaDivisionsSize));
                        // Example: children spanning x 0 to 28 with areaDivisionsSize 7 give
                        // CeilToInt(28 / 7) = 4 cells; a zero span still gives 1.
                        areaBlockHeight_ = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(areaMaxHeight - areaMinHeight_) / areaDivisionsSize));

                        //  ***** エリアに仕分けしたオブジェクト群 ****
                        var sortingTable = new Dictionary<Vector2Int, List<int>>();
                        //  ***** 配列数加算ループ ****
                        for (int i = 0; i < childGameObjectLength_; i++)
                        {
                            var child = childGameObjects_[i];
                            //  ***** 原点から何個ブロック離れているか ****
                            var blockPositionX = Mathf.FloorToInt((Mathf.CeilToInt(areaMinWidth_ - child.transform.position.x) / areaBlockWidth_));
                            // The cell key negates the offset from the minimum, rounds it up to an
                            // int and integer-divides it by the cell count. Example with min 0, x
                            // 25 and count 4: CeilToInt(-25) = -25 and -25 / 4 = -6 (truncated
                            // toward zero), so the key is -6. The player lookup uses the same
                            // formula, so the keys line up.
                            var blockPositionZ = Mathf.FloorToInt((Mathf.CeilToInt(areaMinHeight_ - child.transform.position.z) / areaBlockHeight_));
                            var blockPosition = new Vector2Int(blockPositionX, blockPositionZ);
                            if (!sortingTable.ContainsKey(blockPosition))
                            {
                                sortingTable[blockPosition] = new List<int>();
                            }
                            sortingTable[blockPosition].Add(i);
                        }

                        // Each child sits in exactly one cell, so merging a cell with its
                        // neighbours never lists a child twice.
                        areaTable_ = new Dictionary<Vector2Int, int[]>();
                        foreach (var table in sortingTable)
                        {
                            var objectIds = new List<int>();
                            //  自分とその周囲の格子分のオブジェクトを登録する
                            for (int z = table.Key.y - 1; z <= table.Key.y + 1; z++)
                            {
                                for (int x = table.Key.x - 1; x <= table.Key.x + 1; x++)
                                {
                                    var curVector = new Vector2Int(x, z);
                                    if (sortingTable.ContainsKey(curVector))
                                    {
                                        objectIds.AddRange(sortingTable[curVector]);
                                    }
                                }
                            }
                            //  前より後の方がシーン上のオブジェクトの読み込み順が速いので、
                            //  後から読み込んだオブジェクトを優先的に計算させる
                            objectIds.Sort((a, b) => a.CompareTo(b));
                            areaTable_.Add(table.Key, objectIds.ToArray());
                        }
                    }
                }


                // With no active cell, the first Area tick hides every child before showing the
                // player's cell.
                areaActivePosition_ = null;
                CrawlFrameTime_ = 0f;

                distanceCrawlIndex_ = 0;
            }
        }

        if (mode == ExecuteMode.None)
        {
            return;
        }

        // Adding the period back instead of resetting keeps the average near one tick per
        // CrawlFrameTimer, while at most one tick runs per frame.
        CrawlFrameTime_ -= Time.deltaTime;
        if (CrawlFrameTime_ > 0f)
        {
            return;
        }
        CrawlFrameTime_ += CrawlFrameTimer;
        if (childGameObjectLength_ == 0)
        {
            //  なんもいない
            return;
        }

        if (mode == ExecuteMode.Distance)
        {
            //  プレイヤーの位置
            //  もし分裂したら自分から一番応仁の距離に対して計算する
            var playerPosition = new Vector2(AudioSystem.Instance.WorldPosition.x, AudioSystem.Instance.WorldPosition.z);
            // Uses squared x-z distance, so the default 700 shows objects within about 26.5 units.
            // The index wraps, so when there are fewer children than distanceCrawlOneLoopCount,
            // some are checked twice in one tick.
            for (int i = 0; i < distanceCrawlOneLoopCount; i++)
            {
                //  プレイヤーと対象のオブジェクトの距離を求める
                var distance = (playerPosition - new Vector2(childGameObjects_[distanceCrawlIndex_].transform.position.x, childGameObjects_[distanceCrawlIndex_].transform.position.z)).sqrMagnitude;
                //  設定した距離以下なら表示
                childGameObjects_[distanceCrawlIndex_].SetActive(distanceTargetArea > distance);
                distanceCrawlIndex_++;
                //  子要素の総オブジェクト数より目的の子オブジェクトのアドレスが示す値の方が大きい場合
                //  プレイヤーの座標を更新する出番
                if (childGameObjectLength_ <= distanceCrawlIndex_)
                {
                    distanceCrawlIndex_ = 0;
                }
            }
        }
        else if (mode == ExecuteMode.Area)
        {
            //  プレイヤーの座標が所定の分割されたブロックの境目を超えたら
            // レイヤーの横位置からどの位置のブロック上に乗っかっている座標を求める
            var blockPositionX = Mathf.FloorToInt((Mathf.CeilToInt(areaMinWidth_ - AudioSystem.Instance.WorldPosition.x) / areaBlockWidth_));
            var blockPositionZ = Mathf.FloorToInt((Mathf.CeilToInt(areaMinHeight_ - AudioSystem.Instance.WorldPosition.z) / areaBlockHeight_));
            var blockPosition = new Vector2Int(blockPositionX, blockPositionZ);

            // Work happens only on the first tick or on a cell change; staying in one cell costs
            // just the key calculation.
            if (!areaActivePosition_.HasValue || areaActivePosition_.Value != blockPosition)
            {
                List<int> disappearId = new List<int>();   //  消すオブジェクト
                if (!areaActivePosition_.HasValue)
                {
                    for (int i = 0; i < childGameObjectLength_; i++)
                    {
                        disappearId.Add(i);        //  ここに前のフレームとどの格子状態でも含まれていないオブジェクトが含まれる可能性あり
                    }
                }
                else
                {
                    // A cell with no children nearby has no table entry, so leaving it queues
                    // nothing to hide.
                    if (areaTable_.ContainsKey(areaActivePosition_.Value))
                    {
                        disappearId.AddRange(areaTable_[areaActivePosition_.Value]);
                    }
                }
                areaActivePosition_ = blockPosition;

                List<int> appearId = new List<int>();   //  見られるオブジェクト
                if (areaTable_.ContainsKey(areaActivePosition_.Value))
                {
                    appearId.AddRange(areaTable_[areaActivePosition_.Value]);
                }

                // Hiding the union first and then showing the new set leaves an object that is in
                // both sets active. When the new cell has no entry, appearId is empty and
                // everything stays hidden.
                foreach (var i in disappearId.Union(appearId))
                {
                    childGameObjects_[i].SetActive(false);
                }
                foreach (var i in appearId)
                {
                    childGameObjects_[i].SetActive(true);
                }
            }
        }
    }
}
