/*
 * A navmesh-driven dinosaur runs toward the nearest role or a random stage point, attacks what
 * comes within reach, and is destroyed when killed or when its lifetime ends. Update counts the
 * lifetime and calls UpdatePos. UpdatePos picks a destination while none is set and otherwise
 * keeps steering, stopping to play Attack when a collider is in range. Damage arrives through
 * Attacked. Attack and AttackOver are public entry points that are not called from within this
 * class. SetModel must run before the first Update, since hp, speed and ranges all read the model.
 */
using System.Collections;
using UnityEngine;

public enum DinosaurAniState
{ 
    Idle=0,Walk=1,Run=2,Attack=3,Roar=4,Die=5
}
public class ChasingPeopleDinosaur: BaseCom
{
    protected Animator animator;
    protected DinosaurModel model;
    public UnityEngine.AI.NavMeshAgent meshAgent;
    public DinosaurAniState aniState = DinosaurAniState.Idle;
    DinosaurItemUI itemUI;
    CapsuleCollider c_collider;
    bool isDie = false;
    /// <summary>
    /// Current health, set from the model in SetModel; the health bar shows it as a fraction of
    /// model.hp.
    /// </summary>
    float hp = 0f;
    Transform target;
    /// <summary>
    /// Vector3.zero doubles as "no destination", which makes UpdatePos choose a new one.
    /// </summary>
    Vector3 targetPos;
    /// <summary>
    /// Seconds alive while the game state is Game; drives both the lifetime limit and the collider
    /// switch in Update.
    /// </summary>
    public float time;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        meshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        InitUI();
        c_collider = GetComponent<CapsuleCollider>();
    }

    public void InitUI()
    {
        GameObject itemUIGame = Utils.CreateInstance(Resources.Load<GameObject>("Prefab/DinosaurItemUI"), this.gameObject, true);
        itemUI = itemUIGame.GetComponent<DinosaurItemUI>();
    }

    public DinosaurModel GetModel()
    {
        return this.model;
    }

    //动态改变动作状态
    public void ChangeState(DinosaurAniState state)
    {
        // Repeating the current state does nothing, so the Attack trigger is not fired again every
        // frame while attacking.
        if (aniState == state) return;
        aniState = state;
        string param = state.ToString();
        // Idle, Walk and Run share the integer Move parameter as 0, 1 and 2; Attack, Roar and Die
        // fire a trigger with the enum name, e.g. Die sets the "Die" trigger.
        switch (state)
        {
            case DinosaurAniState.Idle:
                animator.SetInteger("Move", 0);
                break;
            case DinosaurAniState.Walk:
                animator.SetInteger("Move", 1);
                break;
            case DinosaurAniState.Run:
                animator.SetInteger("Move", 2);
                break;
            case DinosaurAniState.Attack:
                animator.SetTrigger(param);
                break;
            case DinosaurAniState.Roar:
                animator.SetTrigger(param);
                break;
            case DinosaurAniState.Die:
                animator.SetTrigger(param);
                break;

        }
    }
    public void StopAni(DinosaurAniState state)
    { 
    }
    void Update()
    {
        // Outside the Game state nothing advances, so that time does not count toward the
        // lifetime.
        if (GameController.Instance.gameState != GameState.Game) return;
        if (isDie) return;
        time += Time.deltaTime;
        UpdatePos();
        //剩余多长时间会消失
        if (time >= MyConfig.config.DinosaurLiveTime)
        {
            // Lifetime reached: the object is removed at once, with no Die animation and no kill
            // event.
            PlayDieOver();
            return;
        }
        else if(time >= 1)
        {
            // During the first second the capsule stays a trigger and does not physically collide;
            // after that it collides normally.
            c_collider.isTrigger = false;
        }
    }
    public override void addExp(float exp)
    {
    }
    public override bool Attacked(float attack, Role target)
    {
        // Example: hp 100 hit for 30 leaves 70, shows "-30" and sets the bar to 0.7. A hit that
        // takes hp to zero or below clamps it to 0, runs the death path and returns true.
        hp = hp - attack;
        if (hp <= 0)
        {
            hp = 0;
            isDie = true;
            //通知击杀怪物任务
            EventDispatcher.GameEvent.DispatchEvent(GameEvent.ON_MSG_DINOSAUR,this.model.name, target.GetUserModel().userName);
            target.addExp(this.model.score);
            meshAgent.isStopped = true;
            // PlayDieOver becomes the animation-complete callback, so the object is destroyed
            // after the Die animation. Removing the collider keeps it out of later hit and range
            // checks meanwhile.
            this.GetComponent<AnimatorPlayCallBack>().SetCallBack(new CompleteCallBack(PlayDieOver));
            ChangeState(DinosaurAniState.Die);
            Destroy(GetComponent<CapsuleCollider>());
            return true;
        }
        itemUI.PlayHpTip("-" + (int)attack, Color.red);
        itemUI.SetHp(hp / this.model.hp, true);
        return false;
    }
    public void SetModel(DinosaurModel dinosaur)
    {
        this.model = dinosaur;
        // Animator speed scales every animation of this dinosaur, not only attacks.
        this.animator.speed = (float)dinosaur.attack_speed;
        itemUI.UpdateView(dinosaur);
        this.hp = dinosaur.hp;
    }

    public void UpdatePos()
    {
        // A destination is chosen only when there is neither a target nor a stored position. The
        // nearest role within scan_dis wins; otherwise a random stage point is used. The target's
        // position is sampled once here and not followed afterwards.
        if(target == null && targetPos == Vector3.zero)
        {
            FindTarget();
            if (target == null)
            {
                targetPos = StageCtrl.Instance.getRandomPos();                
            }
            else
            {
                targetPos = target.position;
            }
            meshAgent.SetDestination(targetPos);
            ChangeState(DinosaurAniState.Run);
            transform.LookAt(targetPos);
            // ClearTarget resets target and targetPos after pursue_duration seconds, which
            // triggers the next choice of destination.
            StartCoroutine(ClearTarget());
            meshAgent.speed = (float)this.model.move_speed;
            meshAgent.isStopped = false;
        }
        else
        {
            meshAgent.SetDestination(targetPos);
            // While moving, any obstacle or role within attack_range + 0.2 halts the agent and
            // starts Attack; it stays stopped until AttackOver.
            if (!meshAgent.isStopped)
            {
                Collider[] colliders = getRangeEmpty();
                if (colliders.Length != 0)
                {
                    meshAgent.isStopped = true;
                    LookAt(colliders[0].transform.position);
                    ChangeState(DinosaurAniState.Attack);
                }
            }
            // Within 2 units of the destination the agent halts and waits for ClearTarget to free
            // a new choice.
            if (meshAgent.remainingDistance < 2)
            {
                meshAgent.isStopped = true;
            }
        }
    }

    public void LookAt(Vector3 pos)
    {
        // Flattening y keeps the dinosaur upright when the point is higher or lower than it.
        pos.y = this.transform.position.y;
        this.transform.LookAt(pos);
    }

    public void Attack()
    {
        Collider[] colliders = getRangeEmpty();
        for (int i = 0; i < colliders.Length; i++)
        {
            // Each collider found is further filtered by Utils.AttackRangeDetection with 30 and
            // attack_range + 1, and only those carrying a BaseCom take damage.
            if (Utils.AttackRangeDetection(transform, colliders[i].transform, 30, (float)this.model.attack_range + 1))
            {
                BaseCom role = colliders[i].GetComponent<BaseCom>();
                if (role)
                {
                    role.Attacked((float)this.model.attack,this);
                }
            }
        }
    }

    public void AttackOver()
    {
        ChangeState(DinosaurAniState.Idle);
        meshAgent.isStopped = false;
    }

    public Collider[] getRangeEmpty()
    {
        // Obstacle and role layers are combined into one mask; the 0.2 margin makes this reach
        // slightly past attack_range.
        return Physics.OverlapSphere(transform.position, (float)(model.attack_range + 0.2f), LayerMask.GetMask(MyConfig.ColliderTagObs) | LayerMask.GetMask(MyConfig.ColliderTagRole));
    }

    public void FindTarget()
    {
        // When no role is within scan_dis, target is left unchanged.
        Role role = StageCtrl.Instance.getLatelyRole(transform.position,(float)this.model.scan_dis);
        if (role != null)
        {
            target = role.transform;
        }
    }

    public IEnumerator ClearTarget()
    {
        // WaitForSeconds uses scaled time, so a lower Time.timeScale lengthens the pursuit.
        yield return new WaitForSeconds(this.model.pursue_duration);
        target = null;
        targetPos = Vector3.zero;
    }
    public void PlayDieOver()
    {
        Destroy(this.gameObject);
    }
}
