/*
 * Shows a boss's name, health, lives and current mode (plan), and stays hidden until the game
 * board reports a boss was created. Awake waits for that event, then Init binds the boss's view
 * model and builds one life icon per maximum life. Update polls the health and plan gauges every
 * frame, while life loss, plan changes and party-plan start and end are pushed in through
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Command;
using Scrmizu;
using TMPro;
using Ui.UiMediator.UiSetting;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BossInfoView : UiMediatorMember
{
	public Image           LifeImage;
	public TextMeshProUGUI CountText;
	public TextMeshProUGUI ModeName; // 怒りの猛進 他
	public TextMeshProUGUI BossName;

	[Header("ボスがモード中に表示するUI")]
	[SerializeField]
	private CanvasGroup inProgressPartyPlan_;

	[Header("モード中に表示するUI")]
	[SerializeField]
	private CanvasGroup inProgressMode;

	[Header("HPゲージ")]
	[SerializeField]
	private HorizontalGauge healthGauge_;

	[Header("モードゲージ")]
	[SerializeField]
	private HorizontalGauge modeGauge_;

	public override UiMediatorControlTarget MediatorControlTarget { get; set; }

	private IFigureViewModel figureViewModel_;

	private List<Image> lifes_ = new List<Image>();

	private void show() { gameObject.SetActive(true); }

	private void hide() { gameObject.SetActive(false); }

	/// <summary>Hidden until a boss is created on the board: then it shows that boss.</summary>
	private void Awake()
	{
		// Init runs before show, so the panel is filled in before it becomes visible.
		Quabetro.Middleware.GameMaster.GameBoard.OnCreateBoss.Subscribe(res => { Init(res); show(); }).AddTo(this);
		hide();
	}

	void Update()
	{
		// Stays null until Init binds a boss, so nothing is drawn before then.
		if (figureViewModel_ == null) return;

		healthGauge_.SetCurrent(figureViewModel_.Figure.HealthGauge.Value);
		modeGauge_.SetCurrent(figureViewModel_.Figure.PlanGauge.ValueRatio);
	}

	public void Init(CreateFigureResponse res)
	{
		this.figureViewModel_ = res.FigureViewModel;
		BossName.text         = figureViewModel_.Figure.Template.Name;
		this.figureViewModel_.OnLoseLife
			.Subscribe(updateLifeCount).AddTo(gameObject);

		// Only the missing icons are cloned, under the template's parent, so a later Init reuses
		// earlier clones.
		while (lifes_.Count < figureViewModel_.Figure.MaxLife)
		{
			this.lifes_.Add(Instantiate(LifeImage, LifeImage.transform.parent));
		}

		LifeImage.gameObject.SetActive(false);

		inProgressMode.Hide();
		this.figureViewModel_.OnChangePlan
			.Subscribe(a =>
			{
				ModeName.SetText(String.Empty);
				// A null or empty PlanKey means no mode is active, so the gauge and mode UI are
				// hidden. A key outside the three cases still shows the UI, with an empty name.
				modeGauge_.gameObject.SetActive(!a.PlanKey.IsNullOrEmpty());
				if (!string.IsNullOrEmpty(a.PlanKey))
				{
					inProgressMode.Show();
					inProgressPartyPlan_.Show();
					switch (a.PlanKey)
					{
						case "Jump": ModeName.SetText("天からの鉄槌"); break;
						case "Grab": ModeName.SetText("巨牛投げ"); break;
						case "Rush": ModeName.SetText("怒りの猛進"); break;
					}
				}
				else
				{
					inProgressMode.Hide();
				}
			});
		healthGauge_.SetMax(figureViewModel_.Figure.MaxHealth);
		healthGauge_.SetCurrent(figureViewModel_.Figure.HealthGauge.Value);
		// Update feeds this gauge PlanGauge.ValueRatio, so its scale is 0 to 1, and it starts
		// full.
		modeGauge_.SetMax(1);
		modeGauge_.SetCurrent(1);
		inProgressPartyPlan_.Hide();
		Quabetro.Middleware.GameMaster.FigureAll.OnStartPartyPlan.Subscribe(b => inProgressPartyPlan_.Show()).AddTo(gameObject);
		Quabetro.Middleware.GameMaster.FigureAll.OnEndPartyPlan.Subscribe(c => inProgressPartyPlan_.Hide()).AddTo(gameObject);
	}

	private void updateLifeCount(LoseLifeResponse res)
	{
		var figure = figureViewModel_.Figure;
		// The icons shown are read from figure.Life, not from res. For example, with MaxLife 3 and
		// Life 1, only icon 0 stays active.
		for (int i = 0; i < lifes_.Count; i++)
		{
			lifes_[i].gameObject.SetActive((i < figure.Life));
		}
	}
}
