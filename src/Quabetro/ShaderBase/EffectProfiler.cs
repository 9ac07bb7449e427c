/*
 * Measures the cost of spawning effects one at a time and shows the numbers in an on-screen panel
 * with navigation buttons. Start configures the shared AFPSCounter, builds the panel and buttons,
 * calls the DataInit hook, and then starts MainThread, a loop that awaits queued UniTasks one
 * after another. Each button handler queues an index change followed by SpawnEffectCombine.
 * SpawnEffectCombine calls the subclass hooks BeforeDoSpawnEffect and SpawnEffect, writes FPS and
 * heap usage into the panel, and appends an outputData record. AutoLoop walks the whole list by
 * queueing its own next step from CheckHasOtherEffect, and it logs the slowest records when the
 * list ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CodeStage.AdvancedFPSCounter;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Profiling;
using UnityEngine.UI;

namespace Quabetro.ShaderBase
{
    /// <summary>
    /// エフェクトを生成したかどかの状態を表示したUI
    /// </summary>
    public abstract  class EffectProfiler : MonoSingleton<EffectProfiler>
    {
        //新しいデータを記録する
        public struct outputData
        {
            /// <summary>
            /// One row per spawn, added by MakeNewTimeRecord. FpsCost holds the AFPSCounter average
            /// read right after the spawn, and printOutputData sorts the rows by SpawnCostTime.
            /// </summary>
            public string EffectName;
            public float SpawnCostTime;
            public float FpsCost;
        }

        //結果保存用のUI
        public class EffectProfilerUI
        {
            /// <summary>
            /// Mutable struct stored in a field of this class, so calls such as
            /// SampleEffectProfiler.UpdateBaseUi change the stored value in place.
            /// </summary>
            public sampleEffectProfiler SampleEffectProfiler;
            public Image BackGround;

            public static EffectProfilerUI Init(Transform parent)
            {
                return new EffectProfilerUI(parent);
            }

            /// <summary>
            /// Shared by every panel and created once, on the first Create call.
            /// </summary>
            private static Font defaultFont_;

            /// <summary>
            /// When UseContent is false, builds its own overlay canvas under parent with a
            /// half-transparent panel. Otherwise the Image component already on parent serves as
            /// the panel. UseContent reads the singleton instance, so an EffectProfiler must
            /// already exist.
            /// </summary>
            private EffectProfilerUI(Transform parent)
            {
                if (!UseContent)
                {
                    var canvasObj = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
                    var canvas = canvasObj.GetComponent<Canvas>();
                    // Int16.MaxValue (32767) as the sorting order draws this canvas above any
                    // canvas with a lower order.
                    canvas.sortingOrder = Int16.MaxValue;
                    canvas.renderMode = RenderMode.ScreenSpaceOverlay;

                    var scaler = canvasObj.GetComponent<CanvasScaler>();
                    scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                    // Scales the UI from an 800x600 reference layout, so the panel keeps its
                    // proportions at other resolutions.
                    scaler.referenceResolution = new Vector2(800, 600);

                    canvasObj.transform.parent = parent;
                    var raycaster = canvasObj.AddComponent<GraphicRaycaster>();

                    var backGroundObj = new GameObject("Bg", typeof(RectTransform),typeof(Image));
                    backGroundObj.transform.parent = canvasObj.transform;
                    // Stacks the text rows, and any buttons that default to the panel, vertically
                    // inside it.
                    var bgLayout = backGroundObj.AddComponent<VerticalLayoutGroup>();
                    
                    BackGround = backGroundObj.GetComponent<Image>();
                    BackGround.color = new Color(0, 0, 0, 0.5f);
                    BackGround.rectTransform.sizeDelta = new Vector2(250, 150);

                    // Anchor and pivot at (1,1) with a zero offset pin the panel's top-right
                    // corner to the screen's top-right corner.
                    BackGround.rectTransform.anchorMin = Vector2.one;
                    BackGround.rectTransform.anchorMax = Vector2.one;
                    BackGround.rectTransform.pivot     = Vector2.one;
                    BackGround.rectTransform.anchoredPosition = new Vector3(0f, 0, 0);
                    
                    canvasObj.SetLayer(LayerMask.NameToLayer("UI"), true);
                }
                else
                {
                    BackGround = parent.GetComponent<Image>();
                }
            }

            /// <summary>
            /// UIを作成する
            /// </summary>
            public void Create()
            {
                // A destroyed Unity object tests as false, so the font is also recreated if it was
                // destroyed.
                if (!defaultFont_)
                {
                    defaultFont_ = Font.CreateDynamicFontFromOSFont("Arial", 12);
                }

                // The text rows are parented to the panel, and the panel is then deactivated, so
                // it starts hidden.
                SampleEffectProfiler = new sampleEffectProfiler(BackGround.transform, defaultFont_);

                BackGround.transform.gameObject.SetActive(false);
            }

            /// <summary>
            /// Pushes a new spawn time. The previous values move into the Last rows.
            /// </summary>
            public void UpdateSpawnCostTime(float spawnCostTime)
            {
                SampleEffectProfiler.UpdateBaseUi(spawnCostTime);
            }

            //テキストUIを管理するクラス
            public struct sampleEffectProfiler
            {
                /// <summary>
                /// Creates one Text object per row name, three current rows and three Last rows,
                /// keyed in DebugTexts, and then fills them. AddTextUis must run before any update
                /// because UpdateUi looks rows up by name and throws on a missing key.
                /// </summary>
                public sampleEffectProfiler(Transform parent, Font font)
                {
                    MinFps = CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.LastAverageValue;
                    EffectName     = "";
                    SpawnCostTime  = 0f;
                    MemoryCost     = 0f;
                    LastMinFps     = 0f;
                    LastSpawnCostTime   = 0f;
                    LastMemoryCost = 0f;
                    lastHeapSize   = 0f;

                    DebugTexts     = new Dictionary<string, TextUi>();
                    AddTextUis(BaseUi, parent, font);
                    AddTextUis(LastUi, parent, font);
                    UpdateBaseUi(CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.LastAverageValue);
                    UpdateLastUi();
                }
                
                /// <summary>
                /// Rebuilt on every read, so each access captures the current field values. The
                /// names double as DebugTexts keys and must stay unique across both arrays, because
                /// Dictionary.Add throws on a duplicate.
                /// </summary>
                public (string, float)[] BaseUi => new[]
                {
                    ("MinFps",        MinFps),
                    ("SpawnCostTime", SpawnCostTime),
                    ("MemoryCost",    MemoryCost),
                };

                public (string, float)[] LastUi => new[]
                {
                    ("LastMinFps",        LastMinFps),
                    ("LastSpawnCostTime", LastSpawnCostTime),
                    ("LastMemoryCost",    LastMemoryCost),
                };

                public string       EffectName;
                public float        MinFps;
                public float        SpawnCostTime;
                public float        MemoryCost;


                public float LastMinFps;
                public float LastSpawnCostTime;
                public float LastMemoryCost;
                /// <summary>
                /// Heap size in MB at the previous sample. It starts at 0, so the first MemoryCost
                /// is the whole used heap.
                /// </summary>
                private float lastHeapSize;

                Dictionary<string, TextUi> DebugTexts;


                private void AddTextUis((string, float)[] datas, Transform parent, Font font)
                {
                    foreach (var kv in datas)
                    {
                        DebugTexts.Add(kv.Item1, new TextUi(kv.Item1,parent, font));
                    }
                }

                private void UpdateUi((string, float)[] datas)
                {
                    foreach (var kv in datas)
                    {
                        DebugTexts[kv.Item1].UpdateVlaue(kv.Item2);
                    }
                }

                /// <summary>
                /// Order matters here. Current values are copied into the Last fields before they
                /// are overwritten, and then both row sets are redrawn. MinFps is the counter's
                /// last average, which SpawnEffectCombine resets before spawning.
                /// </summary>
                public void UpdateBaseUi(float newSpawnCostTime)
                {
                    //現在の値を最後の値として退避
                    LastMinFps         = MinFps;
                    LastSpawnCostTime  = SpawnCostTime;
                    LastMemoryCost     = MemoryCost;

                    MinFps        = CodeStage.AdvancedFPSCounter.AFPSCounter.Instance.fpsCounter.LastAverageValue;
                    SpawnCostTime = newSpawnCostTime;
                    // Current heap size in MB minus the previous sample's heap size. Example: heap
                    // 120 MB after a previous sample at 100 MB gives 20.
                    var heapSize  = UnityEngine.Profiling.Profiler.usedHeapSizeLong/ 1048576.0f; //1MBに変換
                    MemoryCost    = heapSize - lastHeapSize;
                    lastHeapSize  = heapSize;

                    UpdateUi(BaseUi);
                    UpdateLastUi();
                }

                public void UpdateLastUi()
                {
                    UpdateUi(LastUi);
                }
            }

            /// <summary>
            /// One label row. The title is fixed at creation, and UpdateVlaue rewrites the text as
            /// Title:Value, for example SpawnCostTime:0.25.
            /// </summary>
            private struct TextUi
            {
                public Text Text;
                public string Title;
                public float Value;

                public TextUi(string title, Transform parent, Font font)
                {
                    Title      = title;
                    var textObj = new GameObject(Title, typeof(RectTransform), typeof(Text));
                    textObj.transform.parent = parent;
                    textObj.transform.localScale = Vector3.one;
                    Text       = textObj.GetComponent<Text>();
                    Value      = 0f;
                    Text.font  = font;
                    Text.rectTransform.sizeDelta = new Vector2(200, 15);
                    // Each row is 200x15 and hangs from the parent's top-left corner.
                    SetupAnchorPoint(Text.rectTransform);
                }

                public void UpdateVlaue(float value)
                {
                    this.Value = value;
                    Text.text = $"{Title}:{Value}";
                }
            }

            /// <summary>
            /// Anchor and pivot at (0,1) place each row by its top-left corner.
            /// </summary>
            private static void SetupAnchorPoint(RectTransform rectTransform)
            {
                rectTransform.anchorMin = new Vector2(0, 1);
                rectTransform.anchorMax = new Vector2(0, 1);
                rectTransform.pivot = new Vector2(0, 1);
            }
        }

        /// <summary>
        /// Reads the singleton instance's field, so it is valid only while an EffectProfiler
        /// exists. It chooses between a self-built canvas and the TextContent/ButtonContent panels
        /// already in the scene.
        /// </summary>
        public static bool UseContent => MonoSingleton<EffectProfiler>.Instance.UseContentMode;
        

        /// <summary>
        /// Destroyed before each spawn and in StopAutoLoop. Nothing in this class assigns it.
        /// </summary>
        protected                   GameObject lastEffectObject;
        /// <summary>
        /// Created in ActivateProcess and cancelled in OnDestroy. The hooks and delays receive it
        /// whenever no other source is passed.
        /// </summary>
        protected                   CancellationTokenSource Cts;
        protected                   EffectProfilerUI        effectProfilerUI;
        
        public     Button       ButtonPrefab;
        public     GameObject   MainCanvas;
        public     TextMeshProUGUI TextUi;
        public     RectTransform   TextContent;
        public     RectTransform   ButtonContent;
        public     RectTransform   EffectListContent;
        /// <summary>
        /// Entries are read by position through ElementAt(PlayIndex). Value serves as the effect's
        /// display name in buttons, logs and records.
        /// </summary>
        protected HashSet<KeyValuePair<string, string>> EffectInfoList = new HashSet<KeyValuePair<string, string>>();

        /// <summary>
        /// Placeholder kept until tryLoadFirstData finds a non-empty list.
        /// </summary>
        protected KeyValuePair<string, string> CurrentEffectInfo = new KeyValuePair<string, string>("Temp", "None");
        
        /// <summary>
        /// Position in EffectInfoList. AutoLoop sets it to -1 so that the first NextEffectIndex
        /// lands on 0.
        /// </summary>
        protected int PlayIndex = 0;
        [Header("ゲーム開始した後自動にエフェクトを再生するかどうか")]
        public bool AutoPlayAfterStart = true;
        
        [Header("次へ、前に戻すことはLoopできるかどうか")]
        public bool AllowLoopList = true;

        /// <summary>
        /// True while AutoLoop runs. It turns off wrap-around in the index methods and lets
        /// AutoLoopCombine continue. When StopAutoLoop clears it, the chain ends, because the
        /// pending CheckHasOtherEffect then calls AutoLoopCombine, which returns at once.
        /// </summary>
        bool   isOnAutoLoop_          = false;
        float  currentWaitTime        = 0;
        
        /// <summary>
        /// Despite the name, this is a first-in, first-out queue. An async UniTask method starts
        /// running as soon as it is called, so each entry is already in progress when it is
        /// enqueued, and MainThread only awaits the entries in order.
        /// </summary>
        Queue<UniTask> EventStack = new Queue<UniTask>();
        public List<outputData> OutputDatas = new List<outputData>();
        public bool HideUi = false;

        //true: contentモードを使う
        //false: Modeを使う
        public bool UseContentMode = false;
        
        /// <summary>
        /// trySetupEffectButton and tryLoadFirstData read EffectInfoList after the DataInit hook
        /// has run, and auto-play queues its spawn only after the first entry is loaded.
        /// </summary>
        private void Start()
        {
            CheckAFPSCounter();
            tryCreateUI();
            DataInit();
            
            trySetupEffectButton();

            tryLoadFirstData();
            tryAutoPlayCheck();

            ActivateProcess();
        }

        /// <summary>
        /// Replaces Cts and starts a new MainThread loop bound to it. Forget lets the loop run
        /// without being awaited.
        /// </summary>
        public void ActivateProcess()
        {
            Cts = new CancellationTokenSource();
            MainThread(Cts).Forget();
        }

        /// <summary>
        /// Adds the counter if it is missing, then forces a plain lower-left FPS readout with the
        /// memory and device info counters turned off. SpawnEffectCombine and the panel read its
        /// average FPS.
        /// </summary>
        private void CheckAFPSCounter()
        {
            if (AFPSCounter.Instance == null)
            {
                AFPSCounter.AddToScene(true);
            }

            AFPSCounter afpsCounter = AFPSCounter.Instance;
            afpsCounter.FontSize                   = 20;
            afpsCounter.memoryCounter.Enabled      = false;
            afpsCounter.fpsCounter.Style           = FontStyle.Normal;
            afpsCounter.fpsCounter.Anchor          = CodeStage.AdvancedFPSCounter.Labels.LabelAnchor.LowerLeft;
            afpsCounter.fpsCounter.MinMax          = false;
            afpsCounter.deviceInfoCounter.Enabled  = false;
            afpsCounter.AutoScale                  = true;
            afpsCounter.OperationMode              = OperationMode.Normal;
        }

        /// <summary>
        /// Polls once per frame while the queue is empty. Cancellation is checked only when an
        /// entry is waiting, so after Cancel the loop exits at the next non-empty check. WhenAll
        /// over a single task simply awaits that task.
        /// </summary>
        protected async UniTask MainThread(CancellationTokenSource cts)
        {
            while (true)
            {
                if (EventStack.Count == 0)
                {
                    await UniTask.WaitForEndOfFrame();
                    continue;
                }
                
                if (cts.IsCancellationRequested) break;
                
                await UniTask.WhenAll(EventStack.Dequeue());
            }
        }

        /// <summary>
        /// Hook called in Start, before the list buttons and the first entry are set up.
        /// </summary>
        public virtual void DataInit(){}
        
        //最初に再生するエフェクトを設定する
        protected virtual void tryLoadFirstData()
        {
            // Despite the name, this reloads the entry at the current PlayIndex and runs after
            // every index change. With an empty list, CurrentEffectInfo keeps its previous value.
            if (EffectInfoList != null && EffectInfoList .Count > 0)
            {
                CurrentEffectInfo = EffectInfoList.ElementAt(PlayIndex);
            }
        }

        //オート再生を有効にした場合は、最初のエフェクトを自動再生する
        private void tryAutoPlayCheck()
        {
            if (AutoPlayAfterStart)
            {
                // Queues one spawn of the entry loaded by tryLoadFirstData.
                EventStack.Enqueue(SpawnEffectCombine());
            }
        }

        #region UniTaskMethod

        /// <summary>
        /// Runs one full measurement. It removes the previous effect, runs BeforeDoSpawnEffect, and
        /// resets the FPS average so the reading covers only the new effect. It then times
        /// SpawnEffect inside a named Profiler sample and shows and records the result. A null cts
        /// falls back to the shared Cts.
        /// </summary>
        protected async UniTask SpawnEffectCombine(CancellationTokenSource cts = null)
        {
            if (lastEffectObject != null)
            {
                Destroy(lastEffectObject);
            }

            await BeforeDoSpawnEffect(cts == null ? Cts : cts);
            
            //Reset Fps
            AFPSCounter.Instance.fpsCounter.ResetAverage();
            AFPSCounter.Instance.fpsCounter.Refresh();
            
            Profiler.BeginSample("EffectProfilerSample");
            var result = await SpawnEffect(cts == null ? Cts : cts);
            Profiler.EndSample();
            
            currentWaitTime = result.waitTime;
            
            printCurrentEffectData(result.spawnCostTime);
        }

        /// <summary>
        /// The UI update must come first because it refreshes MinFps, which both the log line and
        /// MakeNewTimeRecord read. The log index is 1-based: PlayIndex 0 of 12 entries prints
        /// [1/12].
        /// </summary>
        private void printCurrentEffectData(float spawnCostTime)
        {
            effectProfilerUI.UpdateSpawnCostTime(spawnCostTime);
            
            Debug.Log($"[{PlayIndex + 1}/{EffectInfoList.Count}][{CurrentEffectInfo.Value}] CostTime:[{effectProfilerUI.SampleEffectProfiler.SpawnCostTime}] | Fps:[{effectProfilerUI.SampleEffectProfiler.MinFps}]");
            
            MakeNewTimeRecord(spawnCostTime);
        }


        protected void MakeNewTimeRecord(float spawnCostTime)
        {
            OutputDatas.Add(new outputData()
            {
                EffectName    = CurrentEffectInfo.Value,
                SpawnCostTime = spawnCostTime,
                FpsCost = effectProfilerUI.SampleEffectProfiler.MinFps
            });
        }

        public virtual async UniTask BeforeDoSpawnEffect(CancellationTokenSource cts)
        {
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// Override point. The tuple is (waitTime, spawnCostTime), and the default reports zeros.
        /// </summary>
        public virtual async UniTask<(float waitTime,float spawnCostTime)> SpawnEffect(CancellationTokenSource cts)
        {
            return (0,0);
        }
        
        public virtual async UniTask AfterDoneSpawnEffect(CancellationTokenSource cts)
        {
            await UniTask.CompletedTask;
        }

        #endregion

        #region Button Event

        protected void NextActionCombine()
        {
            // NextEffectIndex completes synchronously, so PlayIndex and CurrentEffectInfo are
            // already updated when SpawnEffectCombine starts on the next line.
            EventStack.Enqueue(NextEffectIndex());
            EventStack.Enqueue(SpawnEffectCombine());
        }

        protected void PrevActionCombine()
        {
            EventStack.Enqueue(PrevEffectIndex());
            EventStack.Enqueue(SpawnEffectCombine());
        }

        protected void ReplayActionCombine()
        {
            EventStack.Enqueue(SpawnEffectCombine());
        }


        
        /// <summary>
        /// One auto-loop step: advance, spawn, then CheckHasOtherEffect, which calls back here to
        /// queue the following step.
        /// </summary>
        protected void AutoLoopCombine()
        {
            if(!isOnAutoLoop_)return;
            
            EventStack.Enqueue(NextEffectIndex());
            EventStack.Enqueue(SpawnEffectCombine());
            EventStack.Enqueue(CheckHasOtherEffect());
        }

        protected void StopAutoLoop()
        {
            Debug.Log("AutoLoop Stop");
            // Replacing the queue drops the pending entries from MainThread's view. Tasks that
            // have already started keep running.
            EventStack = new Queue<UniTask>();
            
            isOnAutoLoop_ = false;
            
            if (lastEffectObject != null)
            {
                Destroy(lastEffectObject);
            }
            
            AFPSCounter.Instance.fpsCounter.ResetAverage();
            AFPSCounter.Instance.fpsCounter.Refresh();
        }


        /// <summary>
        /// 自動再生処理
        /// </summary>
        protected void AutoLoop()
        {
            Debug.Log("AutoLoop Start");
            isOnAutoLoop_ = true;
            // A fresh queue and fresh results keep a previous run's leftover steps and records
            // from mixing in.
            EventStack    = new Queue<UniTask>();
            
            PlayIndex     = -1;
            OutputDatas   = new List<outputData>();
            AutoLoopCombine();
        }

        #endregion

        #region  Button Event :: Method

        /// <summary>
        /// Outside auto-loop with AllowLoopList set, the index wraps past the end to 0; otherwise
        /// it clamps to the last entry. With 3 entries at index 2, wrapping gives 0 and clamping
        /// keeps 2.
        /// </summary>
        protected async UniTask NextEffectIndex()
        {
            PlayIndex++;
            if ((AllowLoopList && !isOnAutoLoop_))
            {
                if (PlayIndex >= EffectInfoList.Count)
                    PlayIndex = 0;
            }
            else
            {
                PlayIndex = Mathf.Min(PlayIndex, EffectInfoList.Count - 1);
            }

            tryLoadFirstData();
            await UniTask.CompletedTask;
        }

        /// <summary>
        /// Mirror of NextEffectIndex: it either wraps from 0 to Count-1 or clamps at 0.
        /// </summary>
        protected async UniTask PrevEffectIndex()
        {
            PlayIndex--;
            if ((AllowLoopList && !isOnAutoLoop_))
            {
                if (PlayIndex < 0)
                    PlayIndex = EffectInfoList.Count - 1;
            }
            else
            {
                PlayIndex = Mathf.Max(PlayIndex, 0);
            }

            tryLoadFirstData();
            await UniTask.CompletedTask;
        }

        #endregion

        #region     UniTask

        /// <summary>
        /// Yields a frame first. If entries remain, it waits 5 s, runs AfterDoneSpawnEffect and
        /// queues the next step. On the last entry it logs the summary, and after 5 s it shows the
        /// UI again. The delays use cts or Cts, so cancelling ends a wait with an
        /// OperationCanceledException.
        /// </summary>
        protected async UniTask CheckHasOtherEffect(CancellationTokenSource cts = null)
        {
            await UniTask.Yield(Cts.Token);

            if (PlayIndex < EffectInfoList.Count - 1)
            {
                await UniTask.Delay(TimeSpan.FromSeconds(5), false, PlayerLoopTiming.Update,
                    (cts == null) ? Cts.Token : cts.Token);
                await AfterDoneSpawnEffect(cts == null ? Cts : cts);
                AutoLoopCombine();
            }
            else
            {
                printOutputData();
                await UniTask.Delay(TimeSpan.FromSeconds(5), false, PlayerLoopTiming.Update,
                    (cts == null) ? Cts.Token : cts.Token);
                HideUi = false;
                RefrshUI();
            }

            await UniTask.CompletedTask;
        }

        private void printOutputData()
        {
            // Sorts in place, slowest first, so OutputDatas stays in that order afterwards. At
            // most 50 rows are logged.
            OutputDatas.Sort((a, b)=>(b.SpawnCostTime).CompareTo(a.SpawnCostTime));
            
            Debug.Log($"=======Start========");
            for (int i = 0; i < Mathf.Min(50, OutputDatas.Count); i++)
            {
                Debug.Log($"[{OutputDatas[i].EffectName}] CostTime:[{OutputDatas[i].SpawnCostTime}] | Fps:[{OutputDatas[i].FpsCost}]");
            }
            Debug.Log($"=======End========");
        }

        #endregion

        protected override void OnDestroy()
        {
            // Cancels the waits that use Cts and signals MainThread to stop.
            Cts?.Cancel();
            base.OnDestroy();
        }

        #region Ui

        //ボタンとカウンターを作る
        private void tryCreateUI()
        {
            // Content mode puts the text rows in TextContent and the buttons in ButtonContent.
            // Otherwise the panel is built under this object and the buttons default to it.
            // Buttons are created only when ButtonPrefab is set.
            if (UseContent)
            {
                effectProfilerUI = EffectProfilerUI.Init(TextContent.transform);
                effectProfilerUI.Create();
                if (ButtonPrefab != null)
                {
                    SetButton("Next",       NextActionCombine        , ButtonContent.transform);
                    SetButton("Prev",       PrevActionCombine        , ButtonContent.transform);
                    SetButton("Replay",     ReplayActionCombine      , ButtonContent.transform);
                    SetButton("AutoLoop" ,  AutoLoop                 , ButtonContent.transform);
                    SetButton("StopAutoLoop" ,  StopAutoLoop         , ButtonContent.transform);
                }
            }
            else
            {
                effectProfilerUI = EffectProfilerUI.Init(transform);
                effectProfilerUI.Create();
                if (ButtonPrefab != null)
                {
                    SetButton("Next",       NextActionCombine        );
                    SetButton("Prev",       PrevActionCombine        );
                    SetButton("Replay",     ReplayActionCombine      );
                    SetButton("AutoLoop" ,  AutoLoop                 );
                    SetButton("StopAutoLoop" ,  StopAutoLoop         );
                }
            }
        }


        private void trySetupEffectButton()
        {
            if (EffectListContent != null)
            {
                var i = 0;
                foreach (var effectInfo in EffectInfoList)
                {
                    // Each button captures its own copy of the index. Capturing i directly would
                    // give every button the final count.
                    int effectIndex = i;
                    SetButton(effectInfo.Value, () =>
                    {
                        PlayIndex = effectIndex;
                        tryLoadFirstData();
                        ReplayActionCombine();
                    }, EffectListContent.transform);
                    i++;
                }

                // The height fits one 30-unit row per entry plus one extra, and never drops below
                // 300: 12 entries give 390, while 5 give 300.
                EffectListContent.sizeDelta = new Vector2(0, Mathf.Max(300, (i + 1) * 30));
            }
        }

        /// <summary>
        /// ボタン作成フォーマット
        /// </summary>
        /// <param name="name">ボタン名称</param>
        /// <param name="action">登録する処理</param>
        /// <param name="parent">親オブジェクト(NullならbackGround)</param>
        protected void SetButton(string name, UnityAction action, Transform parent = null)
        {
            // The parent falls back to the panel. The clone is activated explicitly, and its first
            // TextMeshProUGUI child receives the label.
            var button = Instantiate(ButtonPrefab, parent==null ? effectProfilerUI.BackGround.transform.transform : parent);
            button.gameObject.SetActive(true);
            button.gameObject.GetComponentInChildren<TextMeshProUGUI>().text = name;
            button.onClick.AddListener(action);
        }

        //UIを動的や非表示に変更する
        protected void RefrshUI()
        {
            // When MainCanvas is set, only it is toggled; otherwise all three content panels must
            // be assigned.
            if (MainCanvas != null)
            {
                MainCanvas.SetActive(!HideUi);
            }
            else
            {
                TextContent.gameObject.SetActive(!HideUi);
                ButtonContent.gameObject.SetActive(!HideUi);
                EffectListContent.gameObject.SetActive(!HideUi);
            }
        }

        #endregion
    }
}
