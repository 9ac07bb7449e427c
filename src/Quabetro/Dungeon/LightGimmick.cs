/*
 * Turns a Light and its particle effect off and on in response to the "Light" event. Once paired
 * with an owner, it also turns them off when the game starts. The intensity to restore is kept in
 * saveIntensity_, which is read in Awake and again each time the light goes off.
 */
#nullable enable
namespace Quabetro.Dungeon
{
  using Cysharp.Threading.Tasks;
  using Middleware;
  using UniRx;
  using UnityEngine;
  using UnityEngine.Events;

  /// <summary>
  /// 灯りのギミック
  /// 指定の灯りオンオフすることができる
  /// </summary>
  public class LightGimmick : MonoBehaviour, IWorker, IEventInvokable
  {
    //--------------------------------------------
    // Private
    //--------------------------------------------
    private bool isLightUp_ = true;
    /// <summary>
    /// The intensity that lightup restores. It is 0 until Awake reads the light.
    /// </summary>
    private float saveIntensity_ = 0f;

    //--------------------------------------------
    // Unity Editor
    //--------------------------------------------
    [SerializeField]
    private Light light_;
    [SerializeField]
    private ParticleSystem particleSystem_;

    //--------------------------------------------
    // Monobehaviour method
    //--------------------------------------------
    private void Awake()
    {
      saveIntensity_ = light_.intensity;
    }

    //--------------------------------------------
    // IWorker method
    //--------------------------------------------
    public void Disable()
    {
    }

    public void Enable()
    {
    }
    public IEventInvokable.SerialInfo Serial { get; set; }

    //--------------------------------------------
    // IEvent method
    //--------------------------------------------
    public void InvokeEvent(string eventName, IReadOnlyFigure figure, object by = null)
    {
      // Any other event name is ignored. Each "Light" event flips the current on/off state.
      if (eventName != "Light") return;

      if (this.isLightUp_)
        lightdown();
      else
        lightup();
    }

    //--------------------------------------------
    //ゲームスタート時に消灯するためのコード
    //--------------------------------------------
    void IWorker.Pairing(IOwner owner)
    {
      //ゲームスタート時
      var gameMaster = GameMaster.Instance;
      // Without a GameMaster no start subscription is made, and the light stays lit.
      if (gameMaster is null) return;

      //PlayerObjectがnull参照になり消灯しないため
      gameMaster.OnGameStart.Subscribe(_ => this.lightdown()).AddTo(this.gameObject);
    }

    //--------------------------------------------
    // Method
    //--------------------------------------------
    private void lightup()
    {
      light_.intensity = saveIntensity_;
      particleSystem_.gameObject.SetActive(true);
      particleSystem_.Play();
      isLightUp_ = true;
    }

    private void lightdown()
    {
      // Saved before zeroing, so the next lightup returns to this value.
      saveIntensity_ = light_.intensity;
      light_.intensity = 0;
      particleSystem_.Stop();
      particleSystem_.gameObject.SetActive(false);
      isLightUp_ = false;
    }
  }
}
