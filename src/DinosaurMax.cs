/*
 * A ChasingPeopleDinosaur variant guards a start point. It roams between given path points and
 * chases a role that comes within scan range, attacking when one is in reach. Once it strays
 * pursue_dis from the start, it runs back. Its Update checks three modes in order: returning
 * (isBack), roaming (isRoad) and chasing. SetModel and SetPos must both run before Update, which
 * reads the model and the path list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DinosaurMax : ChasingPeopleDinosaur
{
    private Vector3 startPos;
    private bool isMove;
    private bool isBack;
    private bool isAttack;
    private List<Vector3> paths;
    /// <summary>
    /// Separate from the base class's target; holds the role being chased.
    /// </summary>
    private Transform target;

    void Start()
    {
        // Installs PaceHandle once as the footstep callback of AnimatorPlayCallBack.
        this.GetComponent<AnimatorPlayCallBack>().SetPaceCallBack(new CompleteCallBack(PaceHandle));
    }

    public void SetPos(Vector3 startP, List<Vector3> paths)
    {
        startPos = startP;      
        this.paths = paths;
        isRoad = true;
    }

    public void AttackOver()
    {

        ChangeState(DinosaurAniState.Idle);
        // Clearing isAttack lets UpdateTarget resume chasing and look for the next victim in
        // reach.
        isAttack = false;
        meshAgent.isStopped = false;
    }

    /// <summary>
    /// Returns the first role-layer collider within attack_range that passes
    /// Utils.AttackRangeDetection and has a BaseCom, or null if none does.
    /// </summary>
    public Collider CheckIsAttack()
    {
        Collider[] colliders = getAttackEmpty();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (Utils.AttackRangeDetection(transform, colliders[i].transform, 30, (float)this.model.attack_range + 1))
            {
                var item = colliders[i].GetComponent<BaseCom>();
                if (item)
                {
                    return colliders[i];
                }
            }
        }
        return null;
    }

    //踩踏
    public void PaceHandle()
    {
        // Vibrates only when the player's own role is within PlayPaceDis and the vibrate setting
        // is on.
        if((this.transform.position - GameController.Instance.selfRole.transform.position).magnitude <= MyConfig.config.PlayPaceDis)
        {
            //震动
            if (MyConfig.FLAG_VIBRATE == SwitchType.On)
            {
                PlatformManager.Jsb.openVibrateShort();
            }
        }
    }

    //超出范围，准备返回
    public void UpdateBack()
    {
        if (isBack)
        {
            meshAgent.SetDestination(startPos);
            // On arrival the agent stops with isMove false, so the next UpdateRoad picks a fresh
            // path point.
            if (meshAgent.remainingDistance <= meshAgent.stoppingDistance)
            {
                Debug.Log("超出范围-------------------- 到达原点附近------------开始寻路");
                isBack = false;
                isMove = false;
                isRoad = true;
                meshAgent.isStopped = true;
            }
        }
    }

    //巡航
    public void UpdateRoad()
    {
        // With no path points it stays in roam mode and does nothing, even when a role comes near.
        if (paths.Count<= 0)
        {
            return;
        }

        Collider[] colliders = getRangeEmpty();
        // No role within scan_dis + 0.2: an idle dinosaur heads for a random path point, and
        // within 2.2 units it becomes idle again, so another point is chosen next frame.
        if(colliders.Length == 0)
        {
            if (isMove == false)
            {
                Debug.Log("没有处于移动中-----------开始游戏-------------");
                isMove = true;
                meshAgent.isStopped = false;
                meshAgent.SetDestination(paths[UnityEngine.Random.Range(0, paths.Count)]);
                ChangeState(DinosaurAniState.Walk);
            }
            else
            {
                if (meshAgent.remainingDistance <= 2.2)
                {
                    isMove = false;
                }
            }
        }
        else
        {
            // A role in scan range switches to chase mode, and the first collider found becomes
            // the target.
            isMove = false;
            Debug.Log("检测到有攻击的敌人-----停止寻路  执行追敌");
            target = colliders[0].transform;
            ChangeState(DinosaurAniState.Run);
            meshAgent.SetDestination(target.transform.position);
            meshAgent.isStopped = false;
            isRoad = false;
        }
    }

    //追击目标
    public void UpdateTarget()
    {
        //超出追踪范围
        if ((this.transform.position - startPos).magnitude >= model.pursue_dis)
        {
            // Distance is measured from the start point, not from the target, so a chase always
            // ends pursue_dis away from where the dinosaur was placed.
            PlayBack();
            return;
        }
        // While an attack plays, neither destination nor state changes until AttackOver clears
        // isAttack. Otherwise the destination follows the target's current position every frame.
        if (!isAttack)
        { 
            meshAgent.SetDestination(target.transform.position);
            ChangeState(DinosaurAniState.Run);
            Collider attacker = CheckIsAttack();
            if (attacker != null)
            {
                Debug.Log("有攻击的目标在前方----执行攻击");
                meshAgent.isStopped = true;
                this.transform.LookAt(attacker.transform.position);
                ChangeState(DinosaurAniState.Attack);
                isAttack = true;
            }
        }
    }

    //超出范围 开始返回
    private void PlayBack()
    {        
        // Setting isBack makes Update run only UpdateBack until the start point is reached.
        target = null;
        isBack = true;       
        meshAgent.isStopped = false;
        this.transform.LookAt(startPos);
        ChangeState(DinosaurAniState.Run);
    }


    void Update()
    {
        if (GameController.Instance.gameState != GameState.Game) return;
        meshAgent.speed = (float)this.model.move_speed;
        if (isBack)
        {
            UpdateBack();
            return;
        }

        if (isRoad)
        {
            UpdateRoad();
            return;
        }
        UpdateTarget();
    }

   
    public Collider[] getRangeEmpty()
    {
        // Scan range for spotting roles; unlike the base version it looks at the role layer only.
        return Physics.OverlapSphere(transform.position, (float)model.scan_dis + 0.2f, LayerMask.GetMask(MyConfig.ColliderTagRole));
    }

    public Collider[] getAttackEmpty()
    {
        // Attack reach with no margin; CheckIsAttack filters these results further.
        return Physics.OverlapSphere(transform.position, (float)model.attack_range + 0, LayerMask.GetMask(MyConfig.ColliderTagRole));
    }


    private bool isRoad = true;
}
