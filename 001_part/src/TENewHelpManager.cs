/*
 * Tracks whether the opening guides are done and plays their voice clips. LoadNewHelpSound fills
 * soundList from the bundle cache once the bundle arrives. PlayNewHelpAudio then looks a clip up
 * by "id_step".
 */
using System.Collections.Generic;
using TEProtocol;
using UnityEngine;

//新手引导: 引导0到MaxNewGuide-1全部完成即新手引导结束; 引导的配音在包musicEffect/NewHelp中, 名为"引导ID_步骤"
public class TENewHelpManager
{
	private static TENewHelpManager instance = null;
	public static TENewHelpManager Manager()
	{
		if (instance == null)
		{
			instance = new TENewHelpManager();
		}
		return instance;
	}

	private const string SoundBundle = "musicEffect/NewHelp";

	private Dictionary<string, AudioClip> soundList = new Dictionary<string, AudioClip>();

	public bool NewHelpIsFinish
	{
		get
		{
			// This is true only when every guide id from 0 to MaxNewGuide-1 reports StepFinish. A
			// MaxNewGuide of 0 gives true.
			for (int id = 0; id < (int)BaseDef.MaxNewGuide; id++)
			{
				if (!TEGuideManager.Manager().StepFinish(id))
				{
					return false;
				}
			}
			return true;
		}
	}

	public void LoadNewHelpSound()
	{
		JalralinResLoaderManager.LoadAssetBundle(SoundBundle, string.Empty, true, false, typeof(AudioClip), delegate(Object asset)
		{
			// The list is cleared first, so a repeated load replaces it instead of merging. Clips
			// with the same name overwrite each other.
			soundList.Clear();
			foreach (Object clip in JalralinResLoaderManager.Shared().GetCacheAssets(SoundBundle, null, typeof(AudioClip)))
			{
				soundList[clip.name] = (AudioClip)clip;
			}
		});
	}

	//播放引导步骤的配音, 没有配音时返回false
	public bool PlayNewHelpAudio(int id, int step)
	{
		AudioClip clip;
		// For example, id 3 and step 2 look for a clip named "3_2". Until the bundle callback has
		// run, the list is empty and this returns false.
		if (!soundList.TryGetValue(id + "_" + step, out clip))
		{
			return false;
		}
		TEMusicManger.PlaySoundEffect(clip, false);
		return true;
	}
}
