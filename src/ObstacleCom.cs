/*
 * A destructible obstacle built from child pieces. Each hit lowers hp and gives the matching share
 * of children, as BombCom pieces, the attacker's transform as their target. When hp runs out, the
 * collider is turned off, the attacker gets the model's score as exp, and the object is removed
 * two seconds later. While a role or dinosaur stands inside its trigger, the pieces turn
 * see-through. Until the local player hits it, it is drawn through the stage's GPU instancer
 * prefab, which is removed while see-through and added back when opaque; after offBatch it stays
 * out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GPUInstancer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ObstacleCom : BaseCom
{
    /// <summary>
    /// Filled on the first hit, with one BombCom per child in child order.
    /// </summary>
    public List<BombCom> bombComs = new List<BombCom>();
    private ObsModel obsModel;
    private GPUInstancerPrefab prefabInstance;
    private float hp;
    /// <summary>
    /// Child count read in Awake; it sets how many pieces the hp is split across.
    /// </summary>
    private int obstacleNum;
    public bool isInit = false;
    public bool isDie = false;

    /// <summary>
    /// Becomes true in offBatch and is not reset in this class. After that, UpdateOp only changes
    /// materials.
    /// </summary>
    public bool isBatch;
    /// <summary>
    /// Number of role or dinosaur colliders currently inside the trigger.
    /// </summary>
    public int count;
    public float time;
    public bool timeop=false;
    public bool timenoop=false;
    public void Awake()
    {
        obstacleNum = transform.childCount;
    }

    public void setModel(ObsModel model)
    {
        obsModel = model;
        hp = model.hp;
    }

    public ObsModel GetModel()
    {
        return obsModel;
    }

    public void SetInstancerPrefab(GPUInstancerPrefab fab)
    {
        prefabInstance = fab;
    }

    public void hide()
    {
        foreach (BombCom obstacle in bombComs)
        {
            obstacle.gameObject.SetActive(false);
        }
    }

    public void show()
    {
        foreach (BombCom obstacle in bombComs)
        {
            obstacle.gameObject.SetActive(true);
        }
    }

    public override bool Attacked(float attack, Role target)
    {
        return Attacked(attack, (BaseCom) target);
    }

    public void offBatch()
    {
        if (isBatch == false)
        {
            isBatch = true;
            StageCtrl.Instance.ClearTreePrefabInstance(prefabInstance);
        }
    }

    /// <summary>
    /// While still instanced, going see-through first takes the instancer copy away so only the
    /// faded pieces show, and going opaque adds it back after the materials are restored. Reading
    /// .material gives each renderer its own copy, so other obstacles keep their look.
    /// </summary>
    public void UpdateOp(bool op)
    {
        if (isBatch == false)
        {
            if (op) StageCtrl.Instance.ClearTreePrefabInstance(prefabInstance);
            for (int i = 0; i < transform.childCount; i++)
            {
                Material m = transform.GetChild(i).GetComponent<MeshRenderer>().material;

                
                if (op == true)
                {
                    m.color=new Color(m.color.r,m.color.g,m.color.b,0.3f);
                    SetMaterialRenderingMode(m, RenderingMode.Transparent);
                }
                else
                {
                    m.color=new Color(m.color.r,m.color.g,m.color.b,1);
                    SetMaterialRenderingMode(m, RenderingMode.Opaque);
                }
            }

            if (op == false)
            {
                
                StageCtrl.Instance.AddTreePrefabInstance(prefabInstance);
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Material m = transform.GetChild(i).GetComponent<MeshRenderer>().material;

                if (op == true)
                {
                    m.color=new Color(m.color.r,m.color.g,m.color.b,0.2f);
                    SetMaterialRenderingMode(m, RenderingMode.Transparent);
                }
                else
                {
                    m.color=new Color(m.color.r,m.color.g,m.color.b,1);
                    SetMaterialRenderingMode(m, RenderingMode.Opaque);
                }
            }
        }
    }

    /// <summary>
    /// Re-adds the instancer copy after 0.1 seconds, unless offBatch has run by then.
    /// </summary>
    public IEnumerator OnBatch()
    {
        yield return new WaitForSeconds(0.1f);
        if (isBatch == false)
        {
            StageCtrl.Instance.AddTreePrefabInstance(prefabInstance);
        }
    }

    public override bool Attacked(float attack, BaseCom target)
    {
        // A repeat hit on a dead obstacle only tells the attacker to drop it and reports it as
        // destroyed.
        if (isDie)
        {
            target.RemoveObs(this);
            return true;
        }
        if (GameController.Instance.selfRole == target)
        {
            offBatch();
        }

        if (isInit == false)
        {
            isInit = true;
            for (int i = 0; i < obstacleNum; i++)
            {
                bombComs.Add(transform.GetChild(i).gameObject.AddComponent<BombCom>());
            }
        }

        hp -= attack;
        // per is the share of hp lost, and that share of pieces, rounded down, is launched. For
        // example, 5 pieces, hp 100 and 40 total damage give per 0.4 and index 2, so pieces 0 and
        // 1 fly. Overkill pushes per above 1, hence the cap.
        float per = 1 - hp / obsModel.hp;
        int index = (int) (obstacleNum * per);
        index = Mathf.Min(index, obstacleNum);
        for (int i = 0; i < index; i++)
        {
            BombCom bomb = bombComs[i];
            // Pieces already playing keep their first target.
            if (!bomb.getIsPlay())
            {
                bomb.setTarget(target.transform);
            }
        }

        // Returns true only on the hit that destroys the obstacle; other hits shake it and return
        // false.
        if (per >= 1)
        {
            isDie = true;
            GetComponent<CapsuleCollider>().enabled = false;
            target.RemoveObs(this);
            target.addExp(obsModel.score);
            StartCoroutine(MyDestroy());
            return true;
        }

        transform.DOShakePosition(0.2f, new Vector3(0.2f, 0, 0.2f), 11, 360);
        return false;
    }

    public override bool Attacked(float attack, ChasingPeopleDinosaur target)
    {
        return Attacked(attack, (BaseCom) target);
    }

    private IEnumerator MyDestroy()
    {
        yield return new WaitForSeconds(2);
        StageCtrl.Instance.DestroyObs(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Measures distance from the world origin and removes the obstacle when it lies beyond dis.
    /// </summary>
    public void UpdateOut(float dis)
    {
        if (transform.position.magnitude > dis)
        {
           
            StartCoroutine(MyDestroy());
        }
            
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag == MyConfig.ColliderTagRole || other.tag == MyConfig.ColliderTagDinosaur)
        {
            count++;
            UpdateOp();
        }
    }
    
    
    public void OnTriggerExit(Collider other)
    {
        if (other.tag == MyConfig.ColliderTagRole || other.tag == MyConfig.ColliderTagDinosaur)
        {
            count--;
            UpdateOp();
        }
    }

    public void UpdateOp()
    {
        UpdateOp(count > 0);
    }

    
    #region MyRegion
    /// <summary>
    /// Switches a Standard-style shader between its four blend modes by setting blend factors,
    /// depth writing, keywords, render queue and _Mode together. Transparent uses premultiplied
    /// alpha (One, OneMinusSrcAlpha), while Fade uses SrcAlpha. A renderQueue of -1 returns to the
    /// shader's own queue.
    /// </summary>
    public static void SetMaterialRenderingMode(Material material, RenderingMode renderingMode)
    {
        switch (renderingMode)
        {
            case RenderingMode.Opaque:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = -1;
                material.SetFloat("_Mode", 0);
                break;
            case RenderingMode.Cutout:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 2450;
                material.SetFloat("_Mode", 1);
                break;
            case RenderingMode.Fade:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                material.SetFloat("_Mode", 2);
                break;
            case RenderingMode.Transparent:
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                material.SetFloat("_Mode", 3);
                break;
        }
    }
    #endregion
}
