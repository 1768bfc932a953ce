/*
 * Drives a bird's face: it swaps eye and mouth sprites by gesture number, fires Animator triggers
 * on hits, and keeps a list of particle block offsets that SetBlockIds shifts by the bird's own
 * row and column. OnEnable must have found the eyes and mouth children before eyeAnim or mouthAnim
 * is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirdGestureAnimation : MonoBehaviour
{
    [HideInInspector]
    public int RowId;
    [HideInInspector]
    public int ColumnId;
    [HideInInspector]
    public int BirdType;
    [HideInInspector]
    public List<BlockManager> blockList = new List<BlockManager>();
    public string ObjId = "1";

    [SerializeField]
    public List<PrincessparticleDetails> particleBlockDetails = new List<PrincessparticleDetails>();

    tk2dSprite EyeObj;
    tk2dSprite MouthObj;
    Animator currentAnimator;

    void Awake()
    {
        currentAnimator = GetComponent<Animator>();
        currentAnimator.enabled = true;
    }

    void OnEnable()
    {
        // The children are looked up only once; later enables keep the cached sprites and their
        // 0.75 alpha.
        if (EyeObj == null)
        {
            EyeObj = transform.Find("eyes").GetComponent<tk2dSprite>();
            EyeObj.color = new Color(1, 1, 1, 0.75f);
        }
        if (MouthObj == null)
        {
            MouthObj = transform.Find("mouth").GetComponent<tk2dSprite>();
            MouthObj.color = new Color(1, 1, 1, 0.75f);
        }
    }

    public void eyeAnim(int gestureId)
    {
        // Sprite names join ObjId, the part and the id, so ObjId 1 with gesture 3 gives 1_eye_3.
        EyeObj.SetSprite(ObjId + "_eye_" + gestureId);
    }

    public void mouthAnim(int gestureId)
    {
        MouthObj.SetSprite(ObjId + "_mouth_" + gestureId);
    }

    public void OnBirdHit(string HitType)
    {
        currentAnimator.SetTrigger(HitType);
    }

    public void SetBlockIds()
    {
        // Offsets are added in place, so a second call shifts every entry again by RowId and
        // ColumnId.
        foreach (PrincessparticleDetails item in particleBlockDetails)
        {
            item.rowId += RowId;
            item.columnId += ColumnId;
        }
    }
}

[System.Serializable]
public class PrincessparticleDetails
{
    public int rowId;
    public int columnId;
    public string particleName;

    public PrincessparticleDetails(int _rowId, int _columnId, string _particleName)
    {
        rowId = _rowId;
        columnId = _columnId;
        particleName = _particleName;
    }
}
