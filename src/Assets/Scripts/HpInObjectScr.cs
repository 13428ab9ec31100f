/*
 * Links an object to a health bar and forwards health values to it. OnEnable resolves targets by
 * name, creates the bar once or uses an existing one, and hands it the settings plus this object
 * as owner. InitHp and SetHp only write to it.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class HpInObjectScr : MonoBehaviour
{
    public Transform Parent;
    public GameObject HpObject;
    public bool isCreate;
    

    public bool isMoving;
    public Vector2 OffsetMoving;

    HpRectangleScr HpRect;
    public string HpObjectStr;
    public string HpRectStr;
    void Start()
    {
        

    }
    private void OnEnable()
    {
        if (HpObjectStr != "")
        {
            HpObject = GameObject.Find(HpObjectStr);
        }
        if (HpRectStr != "")
        {
            Parent = GameObject.Find(HpRectStr).transform;
        }
        GameObject CreateObj;
        // The HpRect check means a later re-enable reuses the bar made before instead of creating
        // another.
        if (isCreate && HpRect == null)
        {
            CreateObj = Instantiate(HpObject, new Vector3(), new Quaternion() );

            CreateObj.transform.SetParent(Parent);
        }
        else
        {
            CreateObj = isCreate ? HpRect.gameObject : HpObject;
        }
        HpRect = CreateObj.GetComponent<HpRectangleScr>();
        HpRect.isMoving = isMoving;
        HpRect.OffsetMoving = OffsetMoving;
        // The bar destroys itself once this owner is gone.
        HpRect.parent = gameObject;
    }
    public void InitHp(float maxhp,float hp)
    {
        HpRect.Hp = hp;
        HpRect.MaxHp = maxhp;
    }

    public void SetHp(float hp)
    {
        HpRect.Hp = hp;
    }
}
