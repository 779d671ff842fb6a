/*
 * Runs an AI role's choices each frame. Update does nothing until setModel has set role and a
 * first waypoint, and it stops after StopAllAction, on death, or outside GameState.Game. Otherwise
 * the AI counts down actionTime, waits while an attack is playing, and attacks when something is
 * in range. If not, it lets the subclass's UpdateRole steer. When UpdateRole declines, it walks to
 * a random waypoint and then chops the nearest live obstacle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AI 角色的基础行为：在路点间巡游，到达路点后砍最近的树，树倒下后继续巡游；
/// 攻击范围内有目标（树、角色、恐龙）时停下攻击。子类通过 UpdateRole 决定遇到其它角色时怎么做。
/// </summary>
public class AIBase : MonoBehaviour
{
    protected AIModel model;
    protected Role role;
    //追击或逃离的角色
    protected Role target;
    //追击或逃离剩余时间
    protected float actionTime;
    //正在砍的树
    ObstacleCom tree;
    //巡游的路点
    Vector3 roadPos;
    bool isRoad;
    bool isStop;

    public void setModel(AIModel model)
    {
        this.model = model;
        role = GetComponent<Role>();
        StartRoad();
    }

    //时间结束，停止一切行为（角色死亡后组件已销毁，直接返回）
    public void StopAllAction()
    {
        // this == null uses Unity's destroyed-object comparison, so the method returns on a
        // destroyed component instead of touching it.
        if (this == null || role == null)
        {
            return;
        }
        isStop = true;
        role.meshAgent.isStopped = true;
        role.ChangeMove(false);
    }

    protected bool CanAct()
    {
        return !isStop && role != null && !role.GetIsDie() && GameController.Instance.gameState == GameState.Game;
    }

    protected virtual void Update()
    {
        if (!CanAct())
        {
            return;
        }
        // actionTime keeps counting down during attacks and the in-range stops that return below.
        actionTime -= Time.deltaTime;
        if (role.GetIsAttack())
        {
            return;
        }
        if (role.getRangeEmpty().Count > 0)
        {
            StopMove();
            role.PlayAttack();
            return;
        }
        if (UpdateRole())
        {
            return;
        }
        if (isRoad)
        {
            UpdateRoad();
        }
        else
        {
            UpdateTree();
        }
    }

    //遇到其它角色时的行为，返回 true 表示本帧已处理移动
    protected virtual bool UpdateRole()
    {
        return false;
    }

    //砍完一棵树后是否直接砍下一棵
    protected virtual bool OnlyTree()
    {
        return false;
    }

    //目标死亡或时间到了，重新寻找 scan_dis 内最近的角色
    protected Role UpdateTarget(float duration)
    {
        // A target is kept until it dies or actionTime runs out. A new one is accepted only within
        // scan_dis. If none is found, actionTime stays at or below 0, so the search runs again
        // next frame.
        if (target == null || target.GetIsDie() || actionTime <= 0)
        {
            target = null;
            Role r = StageCtrl.Instance.getLatelyRole(role);
            if (r != null && Vector3.Distance(r.transform.position, transform.position) <= model.scan_dis)
            {
                target = r;
                actionTime = duration;
            }
        }
        return target;
    }

    //巡游：到达路点后去砍最近的树
    void UpdateRoad()
    {
        MoveTo(roadPos);
        Vector3 d = roadPos - transform.position;
        d.y = 0;
        // The waypoint counts as reached within 2 units on the ground plane.
        if (d.magnitude < 2)
        {
            FindTree();
        }
    }

    //砍树：树倒下或被销毁后继续巡游
    void UpdateTree()
    {
        // The chase ends as soon as the tree dies, is destroyed, or is taken out of role.coms by
        // other code.
        if (tree != null && !tree.isDie && role.coms.Contains(tree))
        {
            MoveTo(tree.transform.position);
            return;
        }
        role.coms.Remove(tree);
        if (OnlyTree())
        {
            FindTree();
        }
        else
        {
            StartRoad();
        }
    }

    //选最近的活着的树，没有树就继续巡游
    void FindTree()
    {
        List<BaseCom> trees = new List<BaseCom>();
        for (int i = 0; i < StageCtrl.Instance.obsComs.Count; i++)
        {
            ObstacleCom com = StageCtrl.Instance.obsComs[i];
            if (com != null && !com.isDie)
            {
                trees.Add(com);
            }
        }
        if (trees.Count == 0)
        {
            StartRoad();
            return;
        }
        tree = Utils.GetNearestTransform(transform, trees).GetComponent<ObstacleCom>();
        // The tree is added to role.coms, which UpdateTree checks each frame to decide whether to
        // keep chopping.
        role.coms.Add(tree);
        isRoad = false;
    }

    void StartRoad()
    {
        tree = null;
        roadPos = StageCtrl.Instance.getRandomPos();
        isRoad = true;
    }

    protected void MoveTo(Vector3 pos)
    {
        role.meshAgent.isStopped = false;
        role.meshAgent.SetDestination(pos);
        Vector3 dir = pos - transform.position;
        dir.y = 0;
        // The facing direction stays as it was when the point is almost reached, so it never
        // becomes a zero vector.
        if (dir.magnitude > 0.01f)
        {
            role.moveDir = dir.normalized;
        }
        role.ChangeMove(true);
    }

    protected void StopMove()
    {
        role.meshAgent.isStopped = true;
        role.ChangeMove(false);
    }
}
