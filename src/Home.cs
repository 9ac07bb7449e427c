/*
 * Holds the single Home instance that owns the game's HomeModel and Narrative, and passes party,
 * inventory, key-binding, story and game-progression changes on to that model. CreateInstance must
 * run first. Then either Initialize (a fresh model with default figures) or SetHome (a loaded
 * model) must run, because every other member reads home_ and both paths end by initializing the
 * Narrative from the model's stories. Each game-progression change marks the progression dirty,
 * applies it, then publishes a key on OnUpdateGameProgression so subscribers can refresh.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ホーム情報の管理
/// </summary>
public class Home : BaseViewModel
{
    /// <summary>
    /// Comma-separated figure template ids for the starting party; when null or empty, Initialize
    /// uses its built-in three members instead.
    /// </summary>
    public static string InitialPartyMembers;

    /// <summary>
    /// Null until Initialize or SetHome assigns it, and every forwarding method below dereferences
    /// it.
    /// </summary>
    private Game.HomeModel home_;
    /// <summary>
    /// Created with the instance but only filled by afterInit, so it stays uninitialized until
    /// Initialize or SetHome has run.
    /// </summary>
    private Narrative narrative_ = new Narrative();

    /// <summary>
    /// ゲーム進捗の変更検知
    /// </summary>
    private UniRx.Subject<string> updateGameProgressionSubject_ = new UniRx.Subject<string>();

    // -----------------------------------------------------
    // 情報参照
    // -----------------------------------------------------

    public static Home Instance { get; private set; }
    /// <summary>
    /// Reads through Instance, so it throws NullReferenceException if CreateInstance has not been
    /// called, and returns null before Initialize or SetHome.
    /// </summary>
    public static Game.IReadOnlyHomeModel Info { get { return Instance.home_; } }

    public static void CreateInstance()
    {
        Instance = new Home();
        // The KeyAmountRecord clock is Unity's elapsed play time truncated to whole seconds, e.g.
        // 12.9 s becomes 12.
        Game.KeyAmountRecord.GetTime = () => (Int32)UnityEngine.Time.time;
    }
  
    // -----------------------------------------------------
    // Narrative情報
    // -----------------------------------------------------

    /// <summary>
    /// クエスト情報
    /// </summary>
    public static Narrative Narrative { get { return Instance.narrative_; } }

    /// <summary>
    /// ゲーム進捗の通知
    /// </summary>
    /// <returns></returns>
    public IObservable<string> OnUpdateGameProgression => updateGameProgressionSubject_;
     // -----------------------------------------------------
     // 初期化
     // -----------------------------------------------------

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // Builds a fresh model and replaces any previous one; the player figure is created with
        // isPlayer set and then receives one of each listed item.
        home_ = new Game.HomeModel();

        // プレイヤーキャラクター作成
        var player = home_.CreateFigure(100001, true);
        int[] items = new[]
        {
            8003,
            8006,
        };
        foreach (var item in items)
        {
            (player.Inventory.ItemBox as Game.ItemBox).AddItem(item, 1);    
        }

        // パーティメンバー作成
        if (String.IsNullOrEmpty(InitialPartyMembers))
        {
            home_.AddParty(home_.CreateFigure(100002).Hid);
            home_.AddParty(home_.CreateFigure(100012).Hid);
            home_.AddParty(home_.CreateFigure(100013).Hid);
        }
        else
        {
            // Empty entries, as between two adjacent commas, are skipped. A non-numeric entry
            // makes Int32.Parse throw a FormatException, which stops initialization before
            // afterInit runs.
            var members = InitialPartyMembers.Split(',');
            foreach (var m in members)
            {
                if (string.IsNullOrEmpty(m)) continue;
                var figure = home_.CreateFigure(Int32.Parse(m));
                home_.AddParty(figure.Hid);
            }
        }

        // These three figures are created in the model but are not added to the party.
        home_.CreateFigure(100053);
        home_.CreateFigure(100066);
        home_.CreateFigure(100067);
        
        // Runs last so the Narrative is initialized from the story progress of the model just
        // built.
        afterInit();
    }

    public void SetHome(Game.HomeModel home)
    {
        home_ = home;
        home_.Migrate();    // フィールド未初期化の間に、セーブデータのバージョンを参照して初期化処理を済ませる
        // Runs after Migrate, so the Narrative reads story progress only once migration has been
        // applied to the loaded model.
        afterInit();
    }
    
    private void afterInit()
    {
        // Reads home_.StoryProgress, so home_ must already be assigned.
        narrative_.Initialize(home_.StoryProgress.Stories);
    }

    /// <summary>
    /// インスタンスを生成します
    /// </summary>
    public Game.IReadOnlyFigureModel CreateFigure(int figureTemplateId, bool isPlayer = false)
    {
        return home_.CreateFigure(figureTemplateId, isPlayer);
    }
    
    /// <summary>
    /// キーバインド更新
    /// </summary>
    public void UpdateInputActionBindings(List<Game.InputActionBinding> inputActionBindings)
    {
        home_.UpdateInputActionBindings(inputActionBindings);
    }
    
    public void AddParty(int figureHid)
    {
        home_.AddParty(figureHid);
    }

    public void AddPartyAt(int figureHid, int index)
    {
        home_.AddPartyMemberAt(figureHid, index);
    }
    
    public void RemoveParty(int figureHid)
    {
        home_.RemoveParty(figureHid);
    }

    public bool TrySwap(int figureHid1, int figureHid2)
    {
        return home_.TrySwap(figureHid1, figureHid2);
    }

    public void RemovePartyByIndex(int index)
    {
        // The index selects a hid from PartyFigureHids, and removal then goes by hid, the same
        // path RemoveParty uses.
        var figureHid = home_.PartyFigureHids[index];
        home_.RemoveParty(figureHid);
    }

    // -----------------------------------------------------
    // レシピボックス
    // -----------------------------------------------------

    public Game.IReadOnlyItemData AddItemFromRecipe(int itemId, List<int> costIngredients)
    {
        // 素材アイテムを消費して、新アイテムを獲得する
        Game.InventoryData inventory = home_.Player.Inventory;
        // Consumes one unit per listed id, so an id listed twice costs two units.
        foreach (var id in costIngredients)
        {
            inventory.ItemBox.ConsumeItem(id, 1); // 指定したアイテム1つの消費
        }
        
        // パーティメンバーにもアイテムを作る
        foreach (var member in home_.Party)
        {
            // Each party member also receives one unit of the crafted item, besides the player's
            // own unit added below.
            member.Inventory.ItemBox.AddItem(itemId, 1);
        }

        // Only the player's added item is returned to the caller.
        return inventory.ItemBox.AddItem(itemId, 1);
    }

    /// <summary>
    /// ストーリー進捗の更新
    /// </summary>
    /// <param name="stories">Narrativeにより更新されたストーリーリスト</param>
    public void UpdateStoryProgress(IEnumerable<Game.Story> stories)
    {
        home_.StoryProgress.UpdateProgress(stories);
    }

    /// <summary>
    /// ゲーム進捗状態の更新
    /// </summary>
    /// <param name="key"></param>
    /// <param name="count"></param>
    public void SetGameProgression(string key, int count = 1)
    {
        // Each progression mutator sets Dirty before changing values and publishes the key
        // afterwards, so subscribers already see the new value when notified.
        home_.GameProgression.Dirty = Game.DirtyFlag.ApplyDirty();
        home_.GameProgression.Set(key, count);
        updateGameProgressionSubject_.OnNext(key);
    }

    /// <summary>
    /// ゲーム進捗状態のインクリメント
    /// </summary>
    /// <param name="key"></param>
    /// <param name="count"></param>
    public void IncrementGameProgression(string key, int count = 1)
    {
        home_.GameProgression.Dirty = Game.DirtyFlag.ApplyDirty();
        home_.GameProgression.Increment(key, count);
        updateGameProgressionSubject_.OnNext(key);
    }

    /// <summary>
    /// ゲーム進捗状態のデクリメント
    /// </summary>
    public void DecrementGameProgression(string key, int count = 1)
    {
        home_.GameProgression.Dirty = Game.DirtyFlag.ApplyDirty();
        // Decrementing reuses Increment with a negated count, e.g. count 2 applies -2.
        home_.GameProgression.Increment(key, -count);
        updateGameProgressionSubject_.OnNext(key);
    }

    /// <summary>
    /// 指定したゲーム進捗状態をリセットする
    /// </summary>
    /// <param name="key"></param>
    public void ResetGameProgression(string key)
    {
        home_.GameProgression.Dirty = Game.DirtyFlag.ApplyDirty();
        // Clears this key in both the player and the battle progression tables; subscribers are
        // then sent String.Empty rather than the key.
        home_.GameProgression.PlayerProgression.Reset(key);
        home_.GameProgression.BattleProgression.Reset(key);
        
        //各Viewに通知
        updateGameProgressionSubject_.OnNext(String.Empty);
    }

    /// <summary>
    /// Japiにより設定したResetCondに基づくゲーム進捗状態のパーティション毎のリセット
    /// </summary>
    public void ResetGameProgression(Game.KeyAmountRecord.Types.ResetCond resetCond)
    {
        home_.GameProgression.Dirty = Game.DirtyFlag.ApplyDirty();
        // Only battle progression is reset by condition; player progression is left as it is.
        home_.GameProgression.BattleProgression.Reset(resetCond);

        //各Viewに通知
        updateGameProgressionSubject_.OnNext(String.Empty);
    }

    /// <summary>
    /// フィールドの開始
    /// </summary>
    public void CreateField()
    {
        // Hands the current model to Field, so it must run after Initialize or SetHome.
        Game.Field.CreateInstance(home_);
    }

    ///<summary>
    ///セーブ用に、強制退出接触等で更新されているStoryラインの進行度を更新します。
    ///</summary>
    public bool Presave() => home_.Presave();
}
