/*
 * Runs one fighter in an arena match: its stats, weapon, single active buff, health, experience,
 * level and melee hits. Base stats from the character table are merged every frame with a list of
 * modifiers (level, weapon, buff) into m_ModifiedStats, which then sets movement speed, animator
 * speed, attack reach, damage and the health cap. SetUserModel must run first, because it creates
 * the overhead UI and fills the base stats, level and weapon that every later method reads.
 * PlayAttack starts a swing when something is in reach. Attack applies damage through the Attacked
 * overloads, and a kill adds to the match counters and passes experience to the killer's addExp.
 * The closing helpers test rectangle, sector and circle hit shapes and draw them on one shared red
 * mesh object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;

public class Role : BaseCom , BuffCallBack
{

    public float smoothtime = 0.2f;
    private float currentvelocity;
    public Animator animator;
    CharacterController collider;
    public NavMeshAgent meshAgent;
    bool isMove;
    bool isAttack;
    public List<BaseCom> coms = new List<BaseCom>();
    float exp;
    /// <summary>
    /// Current level, from 1 up to ModelManager.MaxLevel; it selects the InnerlevelModel row for
    /// level bonuses, level-up cost and the experience a kill is worth.
    /// </summary>
    private int levelNum = 1;

    //初始数据
    Stats defaultStats; 
    //修正好数据
    List<IModifier> m_CurrentModifiers = new List<IModifier>(16);
    /// <summary>
    /// Rebuilt in every Update from m_CurrentModifiers and defaultStats; combat, movement, range
    /// queries and the health cap all read this rather than the base stats.
    /// </summary>
    Stats m_ModifiedStats;
    InnerlevelModel innerlevelModel;
    /// <summary>
    /// Each of these modifiers is created once, when first needed, and then rewritten in place, so
    /// each stays a single entry in m_CurrentModifiers.
    /// </summary>
    MultiplicativeModifier innerLevelModifier;
    MultiplicativeModifier buffModifier;
    BuffCom buffCom;

    //武器
    public GameObject weaponObj; //挂点
    GameObject weapon;
    WeaponModel weaponModel;
    MultiplicativeModifier weaponModifier;

    //用户信息
    UserModel userModel;
    //头顶UI
    UnitItemUI itemUI;
    CArrowLockAt dirUI;

    //潜行cd
    public float vtime = 3;
    //无敌cd
    float invincibleCd;

    //当前血量
    float hp; 
    //有效血量上限
    float zHp;
    //中毒时间
    float poisonTime;

    //砍树cd
    float buildBuffCd;

    public Vector3 moveDir;


    void Awake()
    {
        // Created here so that range queries and GetModifiedState have an object before the first
        // Update fills it.
        m_ModifiedStats = new Stats(0);
        collider = GetComponent<CharacterController>();
    }
    /// <summary>
    /// Swaps the equipped weapon: it rewrites the weapon modifier's bonuses, then spawns the prefab
    /// under weaponObj and strips its BoxCollider so the model cannot block movement or hits.
    /// Returns false, with nothing changed, when weapon is null.
    /// </summary>
    public bool ResetWeapon(WeaponModel weapon,string weaponUrl=null)
    {
        if (weapon == null)
        {
            return false;
        }
        // The old model is destroyed before the new one is spawned, so only one weapon object
        // hangs under the mount.
        if (this.weapon!=null)
        {
            Destroy(this.weapon);
        }
        if (weaponModifier==null)
        {
            weaponModifier = new MultiplicativeModifier();
            AddModifiers(weaponModifier);
        }
        weaponModifier.modifiers.attack = (float)weapon.attack_bonus;
        weaponModifier.modifiers.hp = (float)weapon.hp_bonus;
        weaponModifier.modifiers.speed = (float)weapon.move_speed_bonus;
        weaponModifier.modifiers.attackSpeed = (float)weapon.attack_speed_bonus;
        weaponModifier.modifiers.attackRange = (float)weapon.attack_range_bonus;
        weaponModifier.modifiers.exp = (float)weapon.score_bonus;
        // The cd is reset to int.MaxValue on every swap, the same as the level and buff modifiers.
        weaponModifier.cd = int.MaxValue;
        weaponModel = weapon;
        
        // An explicit weaponUrl overrides the table prefab, for example to show a different model
        // with the same stats.
        if (string.IsNullOrEmpty(weaponUrl))
        {
            weaponUrl = weapon.prefab;
        }
        
        GameObject obj = Utils.CreateInstance(Resources.Load("Prefab/" + weaponUrl) as GameObject,weaponObj,true);
        obj.transform.localPosition = Vector3.zero;
        this.weapon = obj;
        Destroy(obj.GetComponent<BoxCollider>());

        return true;
    }

    public WeaponModel GetWeaponModel()
    {
        return weaponModel;
    }

    /// <summary>
    /// Order matters here: userModel is stored before setInnerLevelModel reads roleId, and the
    /// level modifier and weapon modifier are registered before UpdateModifiers runs. Starting hp
    /// comes from the unmodified character table hp, and zHp equals it until UpdateModifiers or
    /// Update replaces it with the modified cap.
    /// </summary>
    public void SetUserModel(UserModel userModel)
    {

        this.userModel = userModel;

        GameObject obj = Utils.CreateInstance(Resources.Load<GameObject>("Prefab/UnitItemUI"),gameObject,true);

        itemUI = obj.GetComponent<UnitItemUI>();

        itemUI.UpdateView(userModel);

        this.levelNum = userModel.level;

        defaultStats = new Stats(1f);
        // The dictionary indexers throw if roleId or weaponId has no entry in the tables.
        CharacterModel character = ModelManager.getInstance().characterModelMap[userModel.roleId];
        defaultStats.attack = (float)character.attack;
        defaultStats.hp = character.hp;
        defaultStats.speed = (float)character.move_speed;
        defaultStats.attackSpeed = (float)character.attack_speed;
        defaultStats.attackRange = (float)character.attack_range;
        
        setInnerLevelModel(userModel.level);
        WeaponModel weapon = ModelManager.getInstance().weaponModelMap[userModel.weaponId];
        ResetWeapon(weapon);
        UpdateModifiers();
        hp = defaultStats.hp;
        zHp = hp;
        if (dirUI)
        {
            dirUI.ResetLevelLabel(levelNum);
        }
        
    }

    public void SetDirUI(CArrowLockAt ui)
    {
        dirUI = ui;
    }

    public void HideItemUI()
    {
        itemUI.gameObject.SetActive(false);
    }

    public UserModel GetUserModel()
    {
        return userModel;
    }

    /// <summary>
    /// In automatic mode, the NavMeshAgent drives the role and its speed is kept in step by
    /// UpdateModifiers. In manual mode, Move pushes the CharacterController directly.
    /// </summary>
    public void OpenAuto()
    {
        collider.enabled = true;
        meshAgent.enabled = true;
    }

    public void OpenManual()
    {
        meshAgent.enabled = false;
    }

    public void ClearAllCom() {

        Destroy(meshAgent);
        Destroy(collider);
    }


    /// <summary>
    /// Duplicates are refused and only logged, so one modifier object never counts twice. Equality
    /// follows List.Contains, that is, Equals on the modifier.
    /// </summary>
    public void AddModifiers(IModifier modifier)
    {
        if (!m_CurrentModifiers.Contains(modifier))
        {
            m_CurrentModifiers.Add(modifier);
        }
        else
        {
            Debug.Log(modifier.ToString());
        }
    }

    public void SubModifiers(IModifier modifier)
    {
        m_CurrentModifiers.Remove(modifier);
    }

    public Stats GetModifiedState()
    {
        return m_ModifiedStats;
    }

    /// <summary>
    /// Only one buff is active at a time. A new buff clears the previous BuffCom with MyClear and
    /// reuses buffModifier, overwriting its attack, attack speed and scan distance bonuses.
    /// </summary>
    public void AddBuff(BuffCom com, BuffModel buffModel)
    {
        if (buffCom)
        {
            buffCom.MyClear();
        }
        buffCom = com;
        if (buffModifier == null)
        {
            buffModifier = new MultiplicativeModifier();
            AddModifiers(buffModifier);
        }
        buffModifier.cd = int.MaxValue;
        buffModifier.modifiers.attack = (float)buffModel.attack_add;
        buffModifier.modifiers.attackSpeed = (float)buffModel.attack_speed_add;
        buffModifier.modifiers.scanDis = (float)buffModel.scan_dis_add;
        
    }

    /// <summary>
    /// Removes and discards the buff modifier, so the next AddBuff registers a fresh one.
    /// </summary>
    public void SubBuff(BuffCom com, BuffModel buffModel)
    {
        buffCom = null;
        SubModifiers(buffModifier);
        buffModifier = null;
    }

    /// <summary>
    /// The buff effect is placed 0.1 units above the role's feet.
    /// </summary>
    public Vector3 GetBuffPos()
    {
        if (transform!=null)
        {
            return this.transform.position + new Vector3(0, 0.1f, 0);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Called once per buff tick, and it heals by hp_add. AddHp ignores values that truncate to 0
    /// or below.
    /// </summary>
    public void BuffSecondCallBack(BuffCom com, BuffModel buffModel)
    {
        AddHp((float)buffModel.hp_add);
    }

    /// <summary>
    /// Counts down every modifier's cd by this frame's delta and drops any that reach zero. The i--
    /// keeps the loop from skipping the element that slides into the freed slot. It then copies the
    /// modified attack speed and speed into the animator and the agent, and copies the modified hp
    /// into the zHp cap. These values come from the last GetModifiedStats call, since Update runs
    /// this method first.
    /// </summary>
    public void UpdateModifiers()
    {
        if (GameController.Instance==null||GameController.Instance.gameState!=GameState.Game)
        {
            return;
        }
        float delta = Time.deltaTime;
        for (int i = 0; i < m_CurrentModifiers.Count; i++)
        {
            var mod = m_CurrentModifiers[i];
            var cd = mod.UpdateCD(delta);
            if (cd <= 0)
            {
                SubModifiers(mod);
                i--;
                continue;
            }
        }
        if (animator.speed != m_ModifiedStats.attackSpeed)
        {
            animator.speed = m_ModifiedStats.attackSpeed;
        }
        if (meshAgent.speed != m_ModifiedStats.speed)
        {
            meshAgent.speed = m_ModifiedStats.speed;
        }
        zHp = m_ModifiedStats.hp;
    }

    public void Update()
    {
        // A dead role (hp <= 0) freezes its timers, modifiers and poison damage until Revive
        // restores hp.
        if (GameController.Instance == null || GameController.Instance.gameState != GameState.Game || hp<=0)
        {
            return;
        }
        vtime -= Time.deltaTime;
        invincibleCd -= Time.deltaTime;
        buildBuffCd -= Time.deltaTime;
        UpdateModifiers();
        // The modifiers are pruned before the merge, so an expired modifier no longer counts in
        // this frame's stats.
        Stats.GetModifiedStats(m_CurrentModifiers, defaultStats, ref m_ModifiedStats);
        UpdatePoisonCircle();
    }

    /// <summary>
    /// Outside a circle around the world origin, the role takes PoisonCircleOutHp damage once per
    /// accumulated second. For example, with curProtectionRange 40 the safe radius is 20, and a
    /// role 25 units out is hit about every second. The timer is not cleared on re-entry, so time
    /// already spent outside carries over.
    /// </summary>
    public void UpdatePoisonCircle()
    {
        if (Vector3.Distance(transform.position,new Vector3(0,0,0))> GameController.Instance.curProtectionRange/2)
        {
            poisonTime += Time.deltaTime;
            if (poisonTime>=1&&invincibleCd<=0)
            {
                bool isSu = Attacked(MyConfig.config.PoisonCircleOutHp);
                if (isSu && hp <= 0)
                {
                    PlayDieAni();
                }
                poisonTime = 0;
            }
        }
    }

    /// <summary>
    /// dir is not normalized, so its length scales the step, and the step is also scaled by the
    /// modified speed and the frame time. Moving cancels any pending attack state.
    /// </summary>
    public void Move(Vector3 dir)
    {
        isAttack = false;
        LookAt(dir);
        collider.Move(dir * m_ModifiedStats.speed*Time.deltaTime);
        ChangeMove(true);
    }

    public void ChangeMove(bool m)
    {
        isMove = m;
        if (m)
        {
            // Move animator values: 2 means walking and 0 means idle.
            animator.SetInteger("Move", 2);
        }
        else
        {
            animator.SetInteger("Move", 0);
        }
    }

    public void LookAt(Vector3 direction)
    {
        transform.rotation = Quaternion.LookRotation(direction);
    }

    public void UpdateGravity()
    {
        collider.SimpleMove(new Vector3(0,-5,0));
    }

    public void StopMove()
    {
        ChangeMove(false);
    }

    public void StopAttack()
    {
        isAttack = false;
        animator.ResetTrigger("Attack1");
        animator.ResetTrigger("Attack2");
        animator.ResetTrigger("Attack3");

    }

    /// <summary>
    /// Applies one hit to every collider in reach that also passes Utils.AttackRangeDetection with
    /// 150 and attackRange + 1. Other roles take damage with this role as the attacker. Any other
    /// BaseCom is hit too, and if the hit lands, a dinosaur always spawns a dinosaur buff. An
    /// obstacle spawns a role buff only when buildBuffCd has run out and a 0–100 roll is at most
    /// the obstacle's drop value; the cooldown then restarts.
    /// </summary>
    public void Attack()
    {
        List<Collider> colliders = getRangeEmpty();

        if (colliders.Count > 0)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                if (Utils.AttackRangeDetection(transform, colliders[i].transform, 150f, m_ModifiedStats.attackRange+1))
                {
                    if (colliders[i].tag== "Role")
                    {
                        if (gameObject != colliders[i].gameObject)
                        {
                            colliders[i].GetComponent<Role>().Attacked(m_ModifiedStats.attack, this);
                        }
                    }
                    else
                    {
                        
                        BaseCom baseCom = colliders[i].GetComponent<BaseCom>();
                        if (baseCom)
                        {
                            bool isSu = baseCom.Attacked(m_ModifiedStats.attack, this);
                            if (userModel.userId == MyConfig.selfUser.userId)
                            {
                                AudioManager.Am.PlaySound("weapon_cut_wood");
                            }

                            if (isSu)
                            {
                                if (colliders[i].tag == "Dinosaur")
                                {
                                    StageCtrl.Instance.BuildBuffect(baseCom.transform.position, BuffModelType.Dinosaur);
                                }
                                else if (colliders[i].tag == "Obstacle"&&buildBuffCd <= 0&&Random.Range(0,100)<= ((ObstacleCom)baseCom).GetModel().drop)
                                {
                                    buildBuffCd = MyConfig.config.CutTreeDropBuffTime;
                                    StageCtrl.Instance.BuildBuffect(baseCom.transform.position, BuffModelType.Role);
                                }
                            }
                        }
                    }
                }
            }
            // Feedback (the cutting sound and the short vibration) is played only for the local
            // player's own role.
            if (userModel.userId == MyConfig.selfUser.userId)
            {
                if (MyConfig.FLAG_VIBRATE == SwitchType.On)
                {
                    PlatformManager.Jsb.openVibrateShort();
                }
            }
        }
    }

    /// <summary>
    /// Healing is clamped to zHp. For example, with hp 90 and zHp 100, AddHp(25) gives 100 and
    /// shows "+25". The health bar gets the hp/zHp ratio.
    /// </summary>
    public void AddHp(float hp)
    {
        if ((int)hp<=0)
        {
            return;
        }
        this.hp += hp;
        if (this.hp>=zHp)
        {
            this.hp = zHp;
        }
        if (hp>0)
        {
            itemUI.PlayHpTip("+" + (int)hp, Color.green);
        }
        else
        {
            itemUI.PlayHpTip("+" + (int)hp, Color.red);
        }
        itemUI.SetHp(this.hp/zHp);
    }

    /// <summary>
    /// Damage is refused when the role is already dead or while invincibleCd is zero or above.
    /// Update counts that timer down, so a role can only be hit once it has gone negative. hp is
    /// clamped at 0, and a true result means the hit landed.
    /// </summary>
    public override bool Attacked(float attack)
    {
        if (hp <= 0)
        {
            return false;
        }
        if (invincibleCd >= 0)
        {
            return false;
        }
        this.hp -= attack;
        if (this.hp<=0)
        {
            this.hp = 0;
        }
        itemUI.PlayHpTip("-" + (int)attack, Color.red);
        itemUI.SetHp(this.hp / zHp);
        return true;
    }
    //角色被某玩家攻击
    public override bool Attacked(float attack, Role target)
    {
        bool isSu = Attacked(attack);
        if (!isSu)
        {
            return false;
        }
        // Kill path: the killer's kill count and the victim's death count are increased, and the
        // killer gets character.score × the victim's current-level score. For example, 10 × 1.5
        // gives 15 experience before the killer's own exp multiplier. The killMap and dieMap
        // indexers need entries for both user ids.
        if (hp<= 0)
        {
            StageCtrl.Instance.killCountMap[target.GetUserModel().userId]++;
            StageCtrl.Instance.dieCountMap[userModel.userId]++;

            PlayDieAni();
            EventDispatcher.GameEvent.DispatchEvent<string, string>(GameEvent.ON_MSG,userModel.userId, target.GetUserModel().userId);
            CharacterModel character = ModelManager.getInstance().characterModelMap[userModel.roleId];
            InnerlevelModel innerLevel = ModelManager.getInstance().getInnerlevelModel(userModel.roleId, levelNum);
            target.addExp((float)(character.score * innerLevel.score));

            if (userModel.userId == MyConfig.selfUser.userId)
            {
                AudioManager.Am.PlaySound("tips_kill");
            }

        }
        if (userModel.userId == MyConfig.selfUser.userId)
        {
            AudioManager.Am.PlaySound("weapon_strike");
        }
        return true;
    }
    //角色被动物攻击
    public override bool Attacked(float attack, ChasingPeopleDinosaur target)
    {
        bool isSu = Attacked(attack);
        if (!isSu)
        {
            return false;
        }
        if (hp <= 0)
        {
            // A dinosaur kill adds only to the victim's death count. The message names the victim
            // by userName, where a player kill uses user ids.
            StageCtrl.Instance.dieCountMap[userModel.userId]++;
            PlayDieAni();
            EventDispatcher.GameEvent.DispatchEvent<string, string>(GameEvent.ON_MSG_DINOSAUR, userModel.userName, target.GetModel().name);
            CharacterModel character = ModelManager.getInstance().characterModelMap[userModel.roleId];
            InnerlevelModel innerLevel = ModelManager.getInstance().getInnerlevelModel(userModel.roleId, levelNum);
            target.addExp((float)(character.score * innerLevel.score));

            if (userModel.userId == MyConfig.selfUser.userId)
            {
                AudioManager.Am.PlaySound("tips_kill");
            }
        }
        if (userModel.userId == MyConfig.selfUser.userId)
        {
            AudioManager.Am.PlaySound("weapon_strike");
        }
        return true;
    }

    /// <summary>
    /// The local player's role survives death and raises ON_MY_DIE so that Revive can be used. Any
    /// other role's GameObject is destroyed.
    /// </summary>
    public void PlayDieAni()
    {
        if (buffCom)
        {
            buffCom.MyClear();
        }
        if (userModel.userId == MyConfig.selfUser.userId)
        {
            EventDispatcher.GameEvent.DispatchEvent<bool>(GameEvent.ON_MY_DIE, true);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public bool GetIsDie()
    {
        return hp <= 0;
    }

    /// <summary>
    /// Restores full health and gives 2 seconds during which Attacked refuses damage.
    /// </summary>
    public void Revive()
    {
        invincibleCd = 2f;
        hp = zHp;
        itemUI.SetHp(hp / zHp,false);
    }

    /// <summary>
    /// Starts at most one swing until AttackOver or StopAttack clears isAttack. The role turns flat
    /// toward the first overlapped collider. Random.Range(1,4) returns 1–3, which picks
    /// Attack1–Attack3, the same triggers StopAttack resets.
    /// </summary>
    public void PlayAttack()
    {
        if (!isAttack)
        {
            List<Collider> colliders = getRangeEmpty();
            if (colliders.Count > 0)
            {
                transform.LookAt(new Vector3(colliders[0].transform.position.x,transform.position.y, colliders[0].transform.position.z));
                animator.SetTrigger("Attack"+Random.Range(1,4));
                isAttack = true;
            }
        }
    }

    public bool GetIsAttack()
    {
        return isAttack;
    }

    //动画攻击结束回调
    public void AttackOver()
    {
        StopAttack();
    }



    public List<Collider> getRangeObstacle()
    {
        // The search radius is the modified attack range plus 0.2, and only the obstacle layer is
        // searched.
        Collider[] colliders = Physics.OverlapSphere(transform.position, m_ModifiedStats.attackRange+0.2f, LayerMask.GetMask(MyConfig.ColliderTagObs));
        List<Collider> cs = new List<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            cs.Add(colliders[i]);
        }
        return cs;
    }

    /// <summary>
    /// Searches the obstacle, role and dinosaur layers and leaves out this role's own collider.
    /// Only Role-tagged colliders are checked against self.
    /// </summary>
    public List<Collider> getRangeEmpty()
    {
        Collider[] colliders = Physics.OverlapSphere(transform.position, m_ModifiedStats.attackRange + 0.2f, LayerMask.GetMask(MyConfig.ColliderTagObs)| LayerMask.GetMask(MyConfig.ColliderTagRole) | LayerMask.GetMask(MyConfig.ColliderTagDinosaur));
        List<Collider> cs = new List<Collider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].tag=="Role")
            {
                if (colliders[i].gameObject != gameObject)
                {
                    cs.Add(colliders[i]);
                }
            }
            else
            {
                cs.Add(colliders[i]);
            }
            
        }
        return cs;
    }

    public override void RemoveObs(BaseCom com)
    {
        coms.Remove(com);
    }

    /// <summary>
    /// The score table gets the raw exp, while the level bar gets exp × the modified exp
    /// multiplier. At most one level is gained per call. For example, with 80 stored, 40 × 1.5 = 60
    /// gives 140; with uplevel_need 100 the role levels up and keeps 40. A level-up rebuilds the
    /// level modifier and refills hp to the new cap. The level-up sound plays only below MaxLevel.
    /// </summary>
    public override void addExp(float exp)
    {
        float adExp = exp * m_ModifiedStats.exp;
        StageCtrl.Instance.AddScoreMap(userModel.userId, exp);
        this.exp += adExp;
        
        if (this.exp >= innerlevelModel.uplevel_need)
        {
            this.exp -= (int)innerlevelModel.uplevel_need;
            levelNum++;
            if (levelNum>=ModelManager.getInstance().MaxLevel)
            {
                levelNum = ModelManager.getInstance().MaxLevel;
            }
            else
            {
                if (userModel.userId == MyConfig.selfUser.userId)
                {
                    AudioManager.Am.PlaySound("level_up_1");
                }
            }
            
            setInnerLevelModel(levelNum);
            itemUI.SetLevel(levelNum);
            UpdateModifiers();
            zHp = m_ModifiedStats.hp;
            hp = zHp;
            itemUI.SetHp(1);
            if (dirUI)
            {
                dirUI.ResetLevelLabel(levelNum);
            }
        }

        itemUI.SetExp(this.exp / (float)innerlevelModel.uplevel_need);

        EventDispatcher.GameEvent.DispatchEvent(GameEvent.ON_UPDATE_RANK);


    }

    /// <summary>
    /// Creates and registers the level modifier on first use, then fills it from this role's level
    /// row, including the exp multiplier.
    /// </summary>
    public void setInnerLevelModel(int level)
    {
        if (innerLevelModifier ==null)
        {
            innerLevelModifier = new MultiplicativeModifier();
            AddModifiers(innerLevelModifier);
        }
        InnerlevelModel model = ModelManager.getInstance().getInnerlevelModel(userModel.roleId,level);
        this.innerlevelModel = model;
        levelNum = level;
        innerLevelModifier.cd = int.MaxValue;
        innerLevelModifier.modifiers.attack = (float)model.attack;
        innerLevelModifier.modifiers.speed = (float)model.move_speed;
        innerLevelModifier.modifiers.hp = (float)model.hp;
        innerLevelModifier.modifiers.attackRange = (float)model.attack_range;
        innerLevelModifier.modifiers.attackSpeed = (float)model.attack_speed;
        innerLevelModifier.modifiers.exp= (float)model.score;

    }

    /// <summary>
    /// Faces the fixed point (0, 0, -1.5), idles for 3 seconds, walks there over 1 second with a
    /// tween, then hides the role and invokes callBack.
    /// </summary>
    public void FacingAircraft(CompleteCallBack callBack)
    {
        transform.LookAt(new Vector3(0, 0, -1.5f));
        ChangeMove(false);
        StartCoroutine(MoveToEndPoint(callBack));
    }

    public IEnumerator MoveToEndPoint(CompleteCallBack callBack)
    {
        yield return new WaitForSeconds(3);
        ChangeMove(true);
        transform.DOMove(new Vector3(0, 0, -1.5f), 1).OnComplete(delegate ()
        {
            ChangeMove(false);
            gameObject.SetActive(false);
            callBack();
            
        });

    }

    /// <summary>
    /// tPos projected onto forward gives the distance ahead, and its projection onto right gives
    /// the sideways offset. For example, an attacker at the origin facing +z with a target at
    /// (1,0,3) gives 3 ahead and 1 to the side, which is inside a 4 × 2 check.
    /// </summary>
    public bool RectAttackJubge(Transform attacker, Transform attacked, float forwardDistance, float rightDistance)
    {
        // tPos 为构成以 attacker.position 为原点的向量
        Vector3 tPos = attacked.position - attacker.position;
        // 点积（）表示两个向量之间的投影关系
        float dotNum = Vector3.Dot(attacker.forward, tPos);
        if (dotNum > 0 && dotNum <= forwardDistance && Mathf.Abs(Vector3.Dot(attacker.right, tPos)) < rightDistance)
        {
            return true;
        }
        return false;
    }
    GameObject go;
    MeshFilter mf;
    MeshRenderer mr;
    Shader shader;

    /// <summary>
    /// Builds a triangle fan from vertex 0. For example, four corners give the triangles (0,1,2)
    /// and (0,2,3). A single "Rectang" object is shared by every draw, and its previous mesh is
    /// destroyed before the new one is set.
    /// </summary>
    GameObject CreateMesh(List<Vector3> vertices)
    {
        Mesh mesh = new Mesh();
        int count = vertices.Count - 2;
        int[] tris = new int[3 * count];
        for (int i = 0; i < count; i++)
        {
            tris[3 * i] = 0;
            tris[3 * i + 1] = i + 1;
            tris[3 * i + 2] = i + 2;
        }
        if (go == null)
        {
            go = new GameObject("Rectang");
            go.transform.position = new Vector3(0, 0.1f, 0);
            mf = go.AddComponent<MeshFilter>();
            mr = go.AddComponent<MeshRenderer>();
            shader = Shader.Find("Unlit/Color");
        }
        mesh.vertices = vertices.ToArray();
        mesh.triangles = tris;
        Destroy(mf.mesh);
        mf.mesh = mesh;
        mr.material.shader = shader;
        mr.material.color = Color.red;
        return go;
    }

    public void ToDrawRectangleSolid(Transform t, Vector3 bottomMiddle, float length, float width)
    {

        List<Vector3> ves = new List<Vector3>();

        // width is applied on both sides of bottomMiddle, so the drawn rectangle is 2 × width
        // wide.
        ves.Add(bottomMiddle - t.right * width);
        ves.Add(bottomMiddle - t.right * width + t.forward * length);
        ves.Add(bottomMiddle + t.right * width + t.forward * length);
        ves.Add(bottomMiddle + t.right * width);

        CreateMesh(ves);
    }

    public bool UmbrellaAttact(Transform attacker, Transform attacked, float angle, float radius)
    {
        Vector3 position = attacked.position - attacker.position;
        // The angle between forward and the direction to the target must be under half of angle.
        // For example, a 90° sector accepts a target 30° off-axis that is also within radius.
        if ((Mathf.Acos(Vector3.Dot(position.normalized, attacker.forward)) * Mathf.Rad2Deg) < (angle * 0.5f) && position.magnitude <= radius)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    public void ToDrawSectorSolid(Transform t, Vector3 center, float angle, float radius)
    {

        int count = 100;
        float eachAngle = angle / count;

        Vector3 starVec = t.forward;


        List<Vector3> vertices = new List<Vector3>();

        // The center vertex comes first, so the fan makes 100 triangles across the 101 arc points.
        vertices.Add(center);

        for (int i = 0; i <= count; i++)
        {

            Vector3 v = Quaternion.Euler(0, -angle / 2 + eachAngle * i, 0) * starVec * radius + center;

            vertices.Add(v);
        }


        CreateMesh(vertices);
    }

    public bool CircleAttack(Transform attacked, Transform skillPostion, float radius)
    {
        if (Vector3.Distance(attacked.position, skillPostion.position) <= radius)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void ToDrawCircleSolid(Transform t, Vector3 center, float radius)
    {

        int count = 100;
        float eachAngle = 360.0f / count;

        Vector3 starVec = t.forward;

        List<Vector3> vertices = new List<Vector3>();

        // No center point is added, so the fan starts from the first rim point and covers the disc
        // with 98 triangles.
        for (int i = 0; i < count; i++)
        {

            Vector3 v = Quaternion.Euler(0, eachAngle * i, 0) * starVec * radius + center;
            vertices.Add(v);
        }

        CreateMesh(vertices);
    }
}
