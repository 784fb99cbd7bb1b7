/*
 * Moves a city character along grid paths from the A* system and drives its model, config and walk
 * sounds. Awake clones the model and adds a kinematic rigidbody, and LoadResAsset loads the hero
 * bundle, its config and its clips. A path comes in through AStarPathDone, or through the
 * NewPathDone callback after GenNewPath picks a random target. GotoNextNode then tweens to each
 * node in turn, calling itself when each tween completes, until MovedEnd(true). PathStop,
 * PauseMove and ResumeMove all act on the shared _movePath and _jumpTweener tweens.
 */
using System.Collections.Generic;
using System.CodeDom.Compiler;
using DG.Tweening;
using UnityEngine;
using static JalralinAstarSystem;

public class JalralinCityRole : JalralinBeHaviour
{
    #region public field
    public RuntimeAnimatorController fbxController;
    public RuntimeAnimatorController fbxWController;
    public JalralinCharacotrModel fbxModel;
    public JalralinCityRoleCfg cfgJson;
    #endregion

    #region protect field
    /// <summary>
    /// Created once by GenRigBody.
    /// </summary>
    private Rigidbody _rigbody;
    /// <summary>
    /// Bundle keys that OnDestroy frees.
    /// </summary>
    protected List<string> assetKeys = new List<string>();
    /// <summary>
    /// The pending search started by GenNewPath; PathStop sets its closeFlag.
    /// </summary>
    protected AStartReq _starReq = null;
    protected tRoleAnim animFlag;
    [HideInInspector]
    public float moveSpeed = 3.5f;
    protected Vector3 toWordPos = Vector3.zero;
    public string heroName;
    /// <summary>
    /// Nodes still to visit, taken from the front by GotoNextNode; MovedEnd sets it to null.
    /// </summary>
    private List<Vector2> _startPath;
    /// <summary>
    /// Non-null while a node tween runs, which is what IsRuningPath reports.
    /// </summary>
    private Tweener _movePath;
    private Tweener _jumpTweener;
    #endregion

    public enum tCharactorCitySoundType
    {
        walk = 0,
    }

    protected Dictionary<tCharactorCitySoundType, List<AudioClip>> charactorSounds = new Dictionary<tCharactorCitySoundType, List<AudioClip>>();


    /// <summary>
    /// Grid y maps to negative world z, e.g. (3, 5) becomes (3, 0, -5); Vec3ToVec2 is the inverse
    /// and drops height.
    /// </summary>
    public static Vector3 Vec2ToVec3(Vector2 v2)
    {
        return new Vector3(v2.x, 0, -v2.y);
    }

    public static Vector2 Vec3ToVec2(Vector3 v3)
    {
        return new Vector2(v3.x, -v3.z);
    }

    protected virtual void OnDestroy()
    {

        foreach( string key in assetKeys)
            JalralinResLoaderManager.Shared().FreeAssetBundle(key, true, 1);
    }

    // Use this for initialization
    protected virtual void Start () {

    }

    protected virtual void Awake () {
        // Replaces the prefab reference with a clone, so all later calls act on the instance,
        // which is parented here and sends animation events to animDelegate.
        fbxModel = (JalralinCharacotrModel)Instantiate(fbxModel);
        fbxModel.Init();
        fbxModel.ResetAnimCtrl(fbxController);
        if (fbxWController != null)
        {
            fbxModel.ResetWAnimCtrl(fbxWController);
        }
        fbxModel.transform.parent = this.transform;
        fbxModel.animDelArr.Add(animDelegate);
        GenRigBody();
    }

    public void GenRigBody()
    {
        // The guard means repeated calls add only one Rigidbody; it is kinematic with no gravity,
        // so tweens move the object and physics does not.
        if(_rigbody == null)
        {
            _rigbody = this.gameObject.AddComponent<Rigidbody>();
            _rigbody.isKinematic = true;
            _rigbody.useGravity = false;
        }
    }

    public void LoadResAsset(JalralinResLoaderManager.OnSynDone backDone)
    {
        string cfgAssetName = "city/" + heroName;
        // The callback parses the config, reads walk clips from the same cached bundle and records
        // the key for OnDestroy, then passes the asset to backDone.
        JalralinResLoaderManager.LoadAssetBundle(cfgAssetName, "cfg", true, true, typeof(TextAsset),(o) => {

            LoadConfigText((TextAsset)o);
            LoadAudioClip(heroName);
            assetKeys.Add(cfgAssetName);
            backDone(o);
        });
    }

    void LoadConfigText(TextAsset txt)
    {
        string script = System.Text.Encoding.UTF8.GetString(txt.bytes);
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(script);
        cfgJson = new JalralinCityRoleCfg();

        cfgJson.rotateY = (double)jd["rotateY"];
        cfgJson.trainRotY = (double)jd["trainRotY"];
    }

    public bool IsRuningPath
    {
        get { return _movePath != null; }
    }

    public void AStarPathDone(ref List<Vector2> path)
    {
        // Stops any running tween and closes the pending request first, which also calls
        // MovedEnd(false) before the new path starts.
        PathStop();
        _startPath = path;
        GotoNextNode();

        MoveStarted();
    }

    protected void GotoNextNode()
    {
        if (_startPath.Count > 0)
        {
            Vector3 v3 = Vector3.zero;
            Vector2 v2 = _startPath[0];
            _startPath.RemoveAt(0);
            // The tile index is x + y * mapCol, so node (4, 2) on a 10-column map reads entry 24.
            // On a tile of state 3 with at least two nodes left, the next node is dropped and the
            // move goes straight to the one after it, while the model hops to height 0.9 and back,
            // each half taking 0.5 seconds: for path A, B, C with A on such a tile, the role moves
            // to C.
            if(BuildingGM.Manager().aStarTilesState[(int)(v2.x) + (int)(v2.y) * BuildingGM.Manager().mapCol] == 3 && _startPath.Count>1)
            {
                Vector3 jumpTarget = Vec2ToVec3(_startPath[1]);
                _startPath.RemoveAt(0);
                v3 = jumpTarget;
                _jumpTweener = 
                    fbxModel.transform.DOMoveY(0.9f, 0.5f).OnComplete(()=>{
                        fbxModel.transform.DOMoveY(0, 0.5f).SetEase(Ease.InOutBack);
                    }
                    ).SetEase(Ease.InOutBack);
                // Kept alive after it completes so PauseMove and ResumeMove can still act on it.
                _jumpTweener.SetAutoKill(false);
            }
            else{
                v3 = Vec2ToVec3(v2);
            }

            // Speed-based, so moveSpeed is in units per second; each completion calls GotoNextNode
            // again until the list is empty.
            _movePath = transform.DOMove(v3, moveSpeed).SetSpeedBased(true).OnComplete(GotoNextNode).SetEase(Ease.Linear);
            Vector3 dirNormal = v3 - transform.position;
            dirNormal = Vector3.Normalize(dirNormal);
            // Skips turning when the target equals the current position, where the normalized
            // direction is zero.
            if (dirNormal != Vector3.zero)
            {
                transform.DOLookAt(v3,0.5f);
            }
        }
        else
        {
            MovedEnd(true);
        }
    }

    protected virtual void MoveStarted()
    {
        
    }

    public void PathStop()
    {
        if(_movePath != null)
        {
            // Kill(false) stops without jumping to the end, so OnComplete, and with it
            // GotoNextNode, does not run.
            _movePath.Kill(false);
            _movePath = null;
        }
        if (_starReq != null)
        {
            _starReq.closeFlag = true;
            _starReq = null;
        }
        MovedEnd(false);
    }

    public virtual void MovedEnd(bool succeed)
    {
        _movePath = null;
        _startPath = null;
    }

    protected virtual void PathNotFind()
    {
    }

    protected virtual void GenNewPath()
    {
        // Integer Random.Range excludes its max, so x falls in 0..mapCol-2 and y in 0..mapRow-2;
        // the cell then goes through getVacancyTopLPt with a 1x1 size.
        intVec2D toLocalPoint = new intVec2D(Random.Range(0, BuildingGM.Manager().mapCol - 1),
                                          Random.Range(0, BuildingGM.Manager().mapRow - 1));
        toWordPos = new Vector3(toLocalPoint.x, 0, toLocalPoint.y);

        toLocalPoint = BuildingGM.Manager().getVacancyTopLPt(toLocalPoint, new intVec2D(1, 1));

        Vector2 v2 = new Vector2(toLocalPoint.x, toLocalPoint.y);
        // Search takes the target first and the current position second; its result arrives in
        // NewPathDone.
        _starReq = JalralinDirector.dirShared.aStarSystem.Search(v2, Vec3ToVec2(transform.position), name, NewPathDone);
    }

    public void NewPathDone(ref List<Vector2> path)
    {
        // A null path means no route was found; subclasses handle that in PathNotFind.
        if (path != null)
        {
            AStarPathDone(ref path);
        }
        else
        {
            PathNotFind();

        }
    }

    public void ResetFbxPos()
    {
        fbxModel.transform.localPosition = Vector3.zero;
    }

    public void PauseMove()
    {
        if (_movePath != null)
        {
            _movePath.Pause();
        }

        if (_jumpTweener != null)
            _jumpTweener.Pause();
    }

    public void ResumeMove()
    {
        if (_movePath != null)
            _movePath.Play();
        if (_jumpTweener != null)
            _jumpTweener.Play();
    }

    #region animtion
    public virtual void animDelegate(int f)
    {

    }
    #endregion

    protected void LoadAudioClip(string heroName)
    {
        for (int i=0; i<1; i++)
        {
            int audioIdx = 1;
            tCharactorCitySoundType type = (tCharactorCitySoundType)i;
            AudioClip clip = null;
            List<AudioClip> clips =  new List<AudioClip>();
            do
            {
                // Probes sound/walk1, sound/walk2 and so on in the hero bundle until one is
                // missing, so clips must be numbered from 1 with no gaps.
                clip = (AudioClip)JalralinResLoaderManager.Shared().GetCacheAsset("city/" + heroName, "sound/" + type.ToString() + audioIdx, typeof(AudioClip));
                audioIdx++;
                if (clip != null)
                {
                    clips.Add(clip);
                }
            }while(clip != null);
            // Stores an empty list when no clip exists, and GetAudioClipByTpe treats that as no
            // sound.
            charactorSounds[type] = clips;
        }
        LoadAudioFinish();
    }

    protected virtual void LoadAudioFinish()
    {
        
    }

    public AudioClip GetAudioClipByTpe(tCharactorCitySoundType type, int audioIdx)
    {

        List<AudioClip> clips;
        if (!charactorSounds.TryGetValue(type, out clips))
            return null;
        if (clips == null || clips.Count <= 0)
            return null;
        // -1 picks a random clip; other indices are zero-based, and an index past the end returns
        // null.
        if (audioIdx == -1)
        {
            int nIdx = Random.Range(0, clips.Count);
            return clips[nIdx];
        }
        else if (audioIdx < clips.Count)
            return clips[audioIdx];

        return null;

    }

}
