/*
 * A city-scene hero that wanders on its own. Start, each successful move end and each path failure
 * schedule a Walk after a random delay. Walk asks the base class for a new path unless the hero is
 * training, turned to stone or already on a path. Base-class movement callbacks switch the
 * animator between walk and idle. A sound requested before the audio has loaded is remembered and
 * played once in LoadAudioFinish.
 */
using System;
using System.Collections;
using UnityEngine;

public class CityHero : JalralinCityRole
{
	public MyHeroInfo heroInfo;
	public float walkDelayMin = 3f;
	public float walkDelayMax = 8f;
	public float freeStoneTime = 1f;
	public bool IsTraining { get; set; }
	public bool IsStone { get; private set; }

	private bool delayPlay;
	private tCharactorCitySoundType delaySoundType;

	protected override void Start()
	{
		base.Start();
		WalkLater();
	}

	public void SetHero(MyHeroInfo hero)
	{
		heroInfo = hero;
		if(fbxModel != null)
		{
			fbxModel.loadSkinByLv(hero.Pj);
			fbxModel.LoadParticleByLv(hero.Pj, TEInstanceFunc.Instance()._gameQuality.isDisplayHeroEffect);
		}
	}

	public void SetRoleAnimation(tRoleAnim type)
	{
		if(fbxModel != null && fbxModel.animator != null)
		{
			Animator animator = fbxModel.animator;
			// Only one of walk, training and UI idle is active at a time. animFlag is recorded
			// even when there is no animator.
			animator.SetFloat("speed", type == tRoleAnim.kRoleAnimWalk ? 1 : 0);
			animator.SetBool("training", type == tRoleAnim.kRoleAnimTraining);
			animator.SetBool("uiIdle", type == tRoleAnim.kRoleAnimUIIdle);
		}
		animFlag = type;
	}

	public void OpenUIIsShow(bool isShow)
	{
		gameObject.SetActive(isShow);
	}

	public void CancelTrainingByUI()
	{
		CancelTrainingByUI(false);
	}

	/// <summary>
	/// True returns the hero to idle and resumes wandering; false holds the UI idle pose and
	/// schedules no walk.
	/// </summary>
	public void CancelTrainingByUI(bool backToCity)
	{
		IsTraining = false;
		if(backToCity)
		{
			SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
			WalkLater();
		}
		else
		{
			SetRoleAnimation(tRoleAnim.kRoleAnimUIIdle);
		}
	}

	public void ChangeStone(bool isAnim)
	{
		IsStone = true;
		PathStop();
		if(fbxModel != null && fbxModel.animator != null)
		{
			// Animator speed 0 freezes the current pose; FreeStone sets it back to 1.
			fbxModel.animator.speed = 0;
		}
	}

	public void FreeStone(bool isAnim, Action finish)
	{
		IsStone = false;
		if(fbxModel != null && fbxModel.animator != null)
		{
			fbxModel.animator.speed = 1;
		}
		// Unity cannot start a coroutine on an inactive object. In that case, or without
		// animation, finish runs at once instead of after freeStoneTime.
		if(isAnim && gameObject.activeInHierarchy)
		{
			StartCoroutine(FreeStoneFinish(finish));
		}
		else if(finish != null)
		{
			finish();
		}
	}

	IEnumerator FreeStoneFinish(Action finish)
	{
		yield return new WaitForSeconds(freeStoneTime);
		if(finish != null)
		{
			finish();
		}
	}

	public void SetDelayPlay(tCharactorCitySoundType type)
	{
		delayPlay = true;
		delaySoundType = type;
	}

	protected override void LoadAudioFinish()
	{
		if(delayPlay)
		{
			delayPlay = false;
			TEMusicManger.PlaySoundEffect(GetAudioClipByTpe(delaySoundType, -1), false);
		}
	}

	protected override void MoveStarted()
	{
		SetRoleAnimation(tRoleAnim.kRoleAnimWalk);
	}

	public override void MovedEnd(bool succeed)
	{
		base.MovedEnd(succeed);
		// A training hero keeps its training animation and does not start wandering again.
		if(IsTraining)
			return;
		SetRoleAnimation(tRoleAnim.kRoleAnimIdle);
		if(succeed)
		{
			WalkLater();
		}
	}

	protected override void PathNotFind()
	{
		WalkLater();
	}

	void WalkLater()
	{
		// Cancelling first keeps at most one pending Walk, so repeated calls reset the delay
		// instead of stacking walks.
		CancelInvoke("Walk");
		Invoke("Walk", UnityEngine.Random.Range(walkDelayMin, walkDelayMax));
	}

	void Walk()
	{
		// The state may have changed since the call was scheduled. A skipped Walk is not
		// rescheduled here; wandering resumes only when WalkLater is called again.
		if(IsTraining || IsStone || IsRuningPath)
			return;
		GenNewPath();
	}
}
