/*
 * Lays out the plan task icons for one task list, Required or Bonus, as chosen by TaskType. Each
 * update event passes an array of PlanTaskData to doRedrawPlanTask, which redraws one task every
 * 0.1 s through redrawTask. redrawTask keeps one or more pooled TaskItem icons per task id in
 * taskItems_ and sets their status. For a Bonus list, storeContainer regroups the visible icons
 * into rows of five, detailItems_ keeps one detail row per id, and a hit by one specific skill
 * opens the detail panel. ClearTask destroys the pooled icons and detail rows and empties both
 * dictionaries.
 */
using Command;
using Cysharp.Threading.Tasks;
using Quabetro.Middleware;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// 作戦タスクの表示
/// </summary>
public class TaskContents : MonoBehaviourEx
{
  /// <summary>タスクの種類</summary>
  public enum PlanTaskType
  {
    /// <summary>必須項目</summary>
    Required,
    /// <summary>加点項目</summary>
    Bouns
  }

  /// <summary>
  /// 横に並べる数
  /// </summary>
  private readonly int numberToLineUp_ = 5;

  /// <summary>コンテナ</summary>
  private List<Transform> container_ = new List<Transform>();

  /// <summary>必須達成タスク</summary>
  private Dictionary<int, List<TaskItem>> taskItems_ = new Dictionary<int, List<TaskItem>>();

  /// <summary>
  /// Bonus detail rows keyed by plan task id, one row per id; doOpenDetail shows them in sibling
  /// order.
  /// </summary>
  private Dictionary<int, TaskItem> detailItems_ = new Dictionary<int, TaskItem>();

  /// <summary>
  /// タスクタイプ
  /// </summary>
  public PlanTaskType TaskType;

  /// <summary>
  /// ゴールポスト内で達成したタスクの複製元
  /// </summary>
  [Header("アイコンの複製元")]
  [SerializeField]
  private PoolBehaviour taskItemBase_;

  [Header("ボーナス倍率の表示")]
  [SerializeField]
  private BonusPercentage bonusPercentage_;

  [Header("ボーナス項目のコンテナの複製元（5個入る仕様）")]
  [SerializeField]
  private Transform containerBase_;

  [Header("詳細表示の親")]
  [SerializeField]
  private UIPlayableEx detail_;

  [Header("詳細表示の複製元")]
  [SerializeField]
  private PoolBehaviour detailContentBase_;

  /// <summary>
  /// アニメーションしているかどうか
  /// </summary>
  private ReactiveProperty<bool> isRunning_ = new ReactiveProperty<bool>();

  private void Start()
  {
    // Subscriptions are made in Start and tied to this GameObject. Only a Bonus list hides its
    // detail panel when a plan starts and hands isRunning_ to bonusPercentage_.
    switch( this.TaskType )
    {
      case PlanTaskType.Required:
      {
        // 必須達成タスクが更新
        GameMaster.Player
          .OnUpdateRequiredPlanTask
          .Subscribe( res => this.doRedrawPlanTask( res ).Forget() )
          .AddTo( this.gameObject );
      }
      break;
      case PlanTaskType.Bouns:
      {
        // 開戦時に詳細非表示
        GameMaster.FigureAll
          .OnStartPartyPlan
          .Subscribe( res => this.detail_.Play( "Out" ) )
          .AddTo( this.gameObject );

        // ボーナス達成タスクが更新
        GameMaster.Player
          .OnUpdateBonusPlanTask
          .Subscribe( res => this.doRedrawPlanTask( res ).Forget() )
          .AddTo( this.gameObject );

        // 強魔法フラグ成立告知
        GameMaster.FigureAll
          .OnBeSkillHit
          .Where( res => res.SkillContext.ActionSkill.Id == "StrongMagicalCompleteB2" )
          .Subscribe( this.openDetail )
          .AddTo( this.gameObject );

        // ボーナス倍率の表示
        bonusPercentage_.SetParentStatus( this.isRunning_ );
      }
      break;

    }
  }

  /// <summary>
  /// 詳細の開始処理
  /// </summary>
  private void openDetail( Command.BeSkillHitResponse res )
  {
    this.doOpenDetail().Forget();
  }

  private async UniTaskVoid doOpenDetail()
  {
    // 詳細の起動
    await detail_.PlayAsync( "In", false );

    // 詳細の表示
    var detailItems = detailItems_.Values
      .OrderBy( v => v.transform.GetSiblingIndex() );

    foreach( var detailItem in detailItems )
    {
      detailItem.SetStatus( TaskItem.Status.SlideIn );
      // The unscaled delay keeps rows sliding in at 0.1 s steps even when the time scale is
      // changed or zero.
      await UniTask.Delay( TimeSpan.FromSeconds( .1f ), DelayType.UnscaledDeltaTime );
    }
  }

  public void ClearTask()
  {
    // 子項目の破棄処理
    this.taskItemBase_.DestroyAll();
    this.taskItems_.Clear();

    // ボーナスタスクの場合コンテナ内のオブジェクトのクリア処理
    if( this.TaskType == PlanTaskType.Bouns )
    {
      this.detailContentBase_.DestroyAll();
      this.detailItems_.Clear();
    }
  }

  /// <summary>
  /// 必須項目の再描画
  /// </summary>
  /// <param name="list">作戦タスクのリスト</param>
  private async UniTaskVoid doRedrawPlanTask( PlanTaskData[] list )
  {
    // isRunning_ stays true from the first redraw until 0.1 s after the last one, so
    // bonusPercentage_ can follow the whole sequence; an empty array flips it to true and then
    // straight back to false.
    isRunning_.Value = true;

    foreach( var data in list )
    {
      redrawTask( data );

      // 1つ毎にアニメーションが動く
      await UniTask.Delay( TimeSpan.FromSeconds( .1f ) );
    }

    isRunning_.Value = false;
  }

  /// <summary> タスクアイテムの生成処理 </summary>
  private TaskItem createTaskItem( PlanTaskData data )
  {
    var taskItemObject = taskItemBase_.CreateOrReuse().GetComponent<TaskItem>();
    // The name "Id: " plus the task id is also the sort key that storeContainer uses.
    taskItemObject.name = $"Id: {data.PlanTaskId}";
    taskItemObject.ImageId = data.PlanTask.Icon;

    // 状態によって表示非表示が違うので、表示させないように非有効化にしておく
    taskItemObject.gameObject.SetActive( false );
    return taskItemObject;
  }

  private TaskItem createDetailItem( PlanTaskData data )
  {
    var item = detailContentBase_.CreateOrReuse().GetComponent<TaskItem>();
    item.name = $"Id: {data.PlanTaskId}";
    item.ImageId = data.PlanTask.Icon;

    item.gameObject.SetActive( false );

    return item;
  }

  /// <summary> タスクの再描画 </summary>
  private void redrawTask( PlanTaskData data )
  {
    // [Note]: キーが保管されていない場合は、生成する
    if ( !this.taskItems_.TryGetValue( data.PlanTaskId, out var tasks ) )
    {
      // A new id always gets one icon, even before anything has been completed.
      var taskItem = this.createTaskItem( data );
      tasks = new List<TaskItem>();
      tasks.Add( taskItem );
      this.taskItems_.Add( data.PlanTaskId, tasks );
    }

    // [Note]: 1度達成しているかどうかは、生成しない
    if ( !data.IsCompleteOnce )
    {
      // [Note]: 必要分火を生成する
      while ( tasks.Count() < data.CompleteCount )
      {
        // For example, CompleteCount 3 with one icon adds two more; a task with IsCompleteOnce
        // keeps a single icon whatever its count.
        var taskItem = this.createTaskItem( data );
        tasks.Add( taskItem );
      }

      // [Note]: 不要なら非表示扱い
      while ( tasks.Count() > 1 && tasks.Count() > data.CompleteCount )
      {
        // Extra icons are trimmed from the end down to CompleteCount but never below one, so
        // CompleteCount 0 still leaves one icon. Each removed icon is released through its own
        // PoolBehaviour and deactivated.
        var taskItem = tasks.LastOrDefault();
        tasks.Remove( taskItem );

        var poolContainer = taskItem.GetComponent< PoolBehaviour >();
        poolContainer.Release( taskItem.gameObject );
        poolContainer.gameObject.SetActive( false );
      }
    }

    foreach( var task in tasks )
    {
      // タスクの種類によってテキスト表示が異なる
      if( this.TaskType == PlanTaskType.Required )
      {
        // 必須タスクの場合: 討伐：通常コボルト 1/2 のような表示
        task.UpdateText( $"{data.PlanTask.Title} {data.DisplayCount}/{data.PlanTask.RequiredCount}" );
      }
      else
      {
        // 加点タスクの場合: 最後の一撃で倍率を取る！
        task.UpdateText( string.Empty );
      }

      // 表示フラグが立ったとき表示
      if ( data.Display && !task.gameObject.activeInHierarchy )
      {
        // An icon shown for the first time plays In and then moves to Completed or stays In,
        // depending on data.Completed. Icons already visible go to InProgress, or to Completed
        // when the task is done.
        task.gameObject.SetActive( data.Display );
        task.SetStatus( TaskItem.Status.In, data.Completed ? TaskItem.Status.Completed : TaskItem.Status.None );
      }
      else if( data.InProgress )
      {
        task.SetStatus( TaskItem.Status.InProgress );
      }
      else if( data.Completed )
      {
        task.SetStatus( TaskItem.Status.Completed );
      }
      else
      {
        task.SetStatus( TaskItem.Status.InProgress );
      }
    }

    if( this.TaskType == PlanTaskType.Bouns )
    {
      this.storeContainer();

      detail_.gameObject.transform.SetSiblingIndex( this.transform.childCount + 1 );

      if ( !this.detailItems_.TryGetValue( data.PlanTaskId, out var item ) )
      {
        item = this.createDetailItem( data );
        this.detailItems_.Add( data.PlanTaskId, item );
      }

      // Rows with a zero bonus are hidden; a Bonus of 0.25 shows as "Title: 25%".
      item.gameObject.SetActiveEx( data.Bonus != 0f );
      item.UpdateText( $"{data.PlanTask.Title}: {data.Bonus * 100}%" );
    }
  }

  /// <summary>
  /// タスクが4つ表示されていたらコンテナを作成していく
  /// 5つ表示されたらコンテナを追加していく
  /// </summary>
  private void storeContainer()
  {
    // Gathers the visible icons of all ids, ordered by name as strings, so "Id: 10" sorts before
    // "Id: 2".
    var displayTasks = this.taskItems_
      .SelectMany( v => v.Value )
      .Where( v => v.gameObject.activeInHierarchy )
      .OrderBy( v => v.gameObject.name );

    // コンテナが足りなければ追加
    while ( !( this.container_.Count > ( displayTasks.Count() / this.numberToLineUp_ ) ) )
    {
      // 5個達成したらコンテナを追加していく
      var container = Instantiate( containerBase_, this.transform );
      // The loop adds containers until their count exceeds the visible count divided by 5: 7 icons
      // need 2 containers and 10 need 3, so an exact multiple of five leaves one empty row.
      this.container_.Add( container );

      container.name = $"Container0{this.container_.Count }";

      container.gameObject.SetActive( true );
    }

    foreach ( var (task, index) in displayTasks.Indexed())
    {
      // Icon i goes to container i/5 and moves to the end of it, so icons 0–4 fill the first row
      // and icons 5–9 the second.
      var container = this.container_[ index / this.numberToLineUp_ ];
      task.transform.SetParent( container );

      task.transform.SetSiblingIndex( container.childCount );
    }
  }
}
