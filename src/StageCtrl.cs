/*
 * Builds and runs one match arena. Start copies the child positions of three marker objects into
 * waypoint, spawn and prop lists and destroys the markers. It then spawns the player's role, a
 * key, the AI roles and weapons, and marks no-tree zones, before starting coroutines for the
 * start-of-game view and tree planting. Spawn and prop points are removed as they are handed out,
 * so each is used once. The massif map records grid cells already handled, and the tree routines
 * skip marked cells. Scores, kills, deaths and roles are kept in maps keyed by user id, filled for
 * each spawned role.
 */
using DG.Tweening;
using GPUInstancer;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class StageCtrl : MonoBehaviour
{
    public GPUInstancerPrefabManager prefabManager;
    /// <summary>
    /// Waypoints read from pathsObj; UpdateOut prunes those outside the kept radius and
    /// getRandomPos picks from the rest.
    /// </summary>
    private List<Vector3> AiPoints = new List<Vector3>();
    /// <summary>
    /// Spawn points; getRandomBuildPos removes each one it returns.
    /// </summary>
    private List<Vector3> BuildPoints = new List<Vector3>();
    /// <summary>
    /// Prop points for the key and weapons; getRandomPropPos removes each one it returns.
    /// </summary>
    private List<Vector3> PropPoints = new List<Vector3>();
    /// <summary>
    /// Score per user id. AddScoreMap needs the id already present, which initSelfRole and initAI
    /// ensure for each role they register.
    /// </summary>
    public Dictionary<string,float> allScoreMap = new Dictionary<string,float>();
    public Dictionary<string, int> killCountMap = new Dictionary<string, int>();
    public Dictionary<string, int> dieCountMap = new Dictionary<string, int>();
    public Dictionary<string, Role> allRoleMap = new Dictionary<string,Role>();
    public List<Role> allRoles = new List<Role>();
    public List<AIBase> aIBases = new List<AIBase>();
    public List<ObstacleCom> obsComs = new List<ObstacleCom>();

     /// <summary>
     /// Grid cells marked as taken, keyed by GetKey(x, z); the value written is always 1, so only
     /// the presence of a key matters.
     /// </summary>
     public Dictionary<int, int> massif = new Dictionary<int, int>();

    /// <summary>
    /// 树的预制实例
    /// </summary>
    private List<GPUInstancerPrefab> treeFabs = new List<GPUInstancerPrefab>();

    /// <summary>
    /// Holds the last StageCtrl whose Awake ran.
    /// </summary>
    public static StageCtrl Instance;
    private void Awake() 
    {
        Instance = this;
    }

    public GameObject pathsObj;


    public GameObject buildPointObj;
    public GameObject propPointObj;


    public GameObject treeNode;
    public GameObject bigDinosaurNode;

    public GameObject obstacle;

    /// <summary>
    /// 岛屿中心点
    /// </summary>
    public GameObject centerPoint;

    public GameObject[] tree_gs;
    public GameObject[] tree_ys;
    public GameObject[] tree_rs;

    // Start is called before the first frame update
    public void Start()
    {
        // Positions are copied before the marker is destroyed, so only the Vector3 values outlive
        // it; children are read last to first.
        for (int i = (pathsObj.transform.childCount - 1); i >= 0; i--)
        {
            AiPoints.Add(pathsObj.transform.GetChild(i).transform.position);
        }
        GameObject.Destroy(pathsObj);


        for (int i = (buildPointObj.transform.childCount - 1); i >= 0; i--)
        {
            BuildPoints.Add(buildPointObj.transform.GetChild(i).transform.position);
        }
        GameObject.Destroy(buildPointObj);

        for (int i = (propPointObj.transform.childCount - 1); i >= 0; i--)
        {
            PropPoints.Add(propPointObj.transform.GetChild(i).transform.position);
        }
        GameObject.Destroy(propPointObj);


        ModelManager.getInstance().IntoGame();

        

        // Order matters: initAI reads GameController.Instance.selfRole, which initSelfRole sets,
        // and CreateTrees later reads that role's position.
        initSelfRole();
        initKey();
        initAI();
        initDinosaur();   
        initWeapon();
        // Marks cells up to 19 units from the world origin, so tree planting skips that area.
        ChangeMassifCircleMap(0, 0, 1, 20);
        StartCoroutine(StartGame());
        StartCoroutine(CreateTrees());
    }

    /// <summary>
    /// 生成武器
    /// </summary>
    public void initWeapon()
    {
        // Each weapon consumes a prop point and is placed half a unit above it.
        for (int i = 0; i < MyConfig.config.BuildWeaponCount; i++)
        {
            WeaponModel weaponModel = ModelManager.getInstance().getRandBuildWeaponModel();
            Vector3 pos = getRandomPropPos();
            BuildWeapon(weaponModel, pos + new Vector3(0, 0.5f, 0));
        }
    }

    /// <summary>
    /// 初始钥匙
    /// </summary>
    public void initKey()
    {
        // The key takes its prop point before initWeapon runs, so no weapon lands on the same
        // point. Integer Random.Range excludes 360, giving 0 to 359 degrees.
        Vector3 pos = getRandomPropPos();
        GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + "Key"));
        GO.transform.position = pos + new Vector3(0,0.5f,0);
        GO.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 360), 0f));
    }



    /// <summary>
    /// 放置自己
    /// </summary>
    public void initSelfRole()
    {
        ModelManager modelManager = ModelManager.getInstance();
        //创建自己
        UserModel userModel = MyConfig.selfUser.copyToNew();
        //克隆自己的数据

        if (!modelManager.characterModelMap.ContainsKey(userModel.roleId)) 
        {
            // Unknown role id: returns before spawning, so selfRole and the maps are left unset.
            Debug.Log("获取角色信息是吧");
            return;
        }

        CharacterModel characterModel = ModelManager.getInstance().characterModelMap[userModel.roleId];
        string path = MyConfig.PrefabDir;
        // An empty prefab name falls back to the Role_1 prefab.
        if (characterModel.prefab == "")
        {
            path += "Role_1";
        }
        else
        {
            path += characterModel.prefab;
        }
       
        Vector3 pos = getRandomBuildPos();
        GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(path), pos, new Quaternion());
        // Using pos.y for the target keeps the facing vector horizontal while pointing the role at
        // the center point.
        GO.transform.forward =  (new Vector3(centerPoint.transform.position.x,pos.y, centerPoint.transform.position.z) - pos).normalized; 

        Role role = GO.GetComponent<Role>();
        role.OpenManual();
        role.moveDir = role.transform.forward; 
        // This return happens after the role is instantiated, leaving it without a user model and
        // outside the role maps.
        if (!modelManager.weaponModelMap.ContainsKey(userModel.weaponId)) 
        {
            Debug.Log("获取武器信息失败");
            return;
        }
        // A trial weapon replaces the weapon id only after the saved id passed the check above; -1
        // means no trial.
        if (SkinManager.getInstance().trialWeaponId != -1)
        {
            userModel.weaponId = SkinManager.getInstance().trialWeaponId;
        }
        role.SetUserModel(userModel);

        // 大厅升级的攻击、血量、速度
        MultiplicativeModifier growModifier = new MultiplicativeModifier();
        // Copies the attack, hp and speed percentages from the user's grow entries into one
        // modifier, with cd set to int.MaxValue.
        growModifier.modifiers.attack = (float)userModel.getGrowModelByType(GrowType.Attack).attack_percent;
        growModifier.modifiers.hp = (float)userModel.getGrowModelByType(GrowType.Hp).hp_percent;
        growModifier.modifiers.speed = (float)userModel.getGrowModelByType(GrowType.Speed).speed_percent;
        growModifier.cd = int.MaxValue;
        role.AddModifiers(growModifier);

        GameController.Instance.selfRole = role;

        CameraFollow.Instance.setTarget(role.transform);

        CameraFollow.Instance.ResetPos();

        // Registers the player with zero counters; AddScoreMap relies on this entry.
        allScoreMap[userModel.userId] = 0;
        killCountMap[userModel.userId] = 0;
        dieCountMap[userModel.userId] = 0;

        allRoleMap[userModel.userId] = role;

        allRoles.Add(role);

        GameView.Instance.endDir.SetTarget(centerPoint.transform,role.transform);
    }

    /// <summary>
    /// 放置AI
    /// </summary>
    public void initAI()
    {
        // selfUser.star must be a key of starModelMap, since the dictionary indexer throws
        // otherwise; ai_num sets how many AI roles are attempted.
        StarModel starModel = ModelManager.getInstance().starModelMap[MyConfig.selfUser.star];
        int creatCount = starModel.ai_num;
        for (int i = 0; i < creatCount; i++)
        {
            AIModel aI = ModelManager.getInstance().getRandAIModel();
            CharacterModel characterModel = ModelManager.getInstance().getRandomCharacterModel();
            // break rather than continue: one missing model ends spawning, so fewer than ai_num
            // roles may exist.
            if (aI == null || characterModel == null)
            {
                break;
            }
            string path = MyConfig.PrefabDir;

            if (characterModel.prefab == "")
            {
                path += "Role_1";
            }
            else
            {
                path += characterModel.prefab;
            }

            Vector3 pos = getRandomBuildPos();
            GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(path), pos, new Quaternion());
            GO.transform.forward = (new Vector3(centerPoint.transform.position.x, pos.y, centerPoint.transform.position.z) - pos).normalized;
            // Needs selfRole, so initSelfRole must have succeeded first.
            CArrowLockAt arrow = GameView.Instance.BuildDir(GO.transform, GameController.Instance.selfRole.transform);

            Role role = GO.GetComponent<Role>();
            role.OpenAuto();
            role.moveDir = role.transform.forward;
            role.SetDirUI(arrow);
            UserModel userModel = new UserModel();
            userModel.userName = ModelManager.getInstance().getRangeAINameModel().name;
            // Format "N" gives 32 hex digits without hyphens, a fresh key for the per-user maps.
            userModel.userId = Guid.NewGuid().ToString("N");
            userModel.roleId = characterModel.id;
            userModel.weaponId = ModelManager.getInstance().getRandomWeapon().id;
            userModel.level = 1;
            role.SetUserModel(userModel);


            MultiplicativeModifier multiplicativeModifier = new MultiplicativeModifier();
            multiplicativeModifier.modifiers.attack = (float)aI.attack_percent;
            multiplicativeModifier.modifiers.hp = (float)aI.hp_percent;
            multiplicativeModifier.modifiers.speed = (float)aI.speed_percent;
            multiplicativeModifier.cd = int.MaxValue;
            role.AddModifiers(multiplicativeModifier);



            // Chooses the AI behaviour component by ai_type; any other value gets the plain
            // AIBase.
            var aiTy = aI.ai_type;
            AIBase aiBase;
            if (aiTy == AIType.Exp)
            {
                aiBase = role.gameObject.AddComponent<AIExp>();
            }
            else if (aiTy == AIType.Timid)
            {
                aiBase = role.gameObject.AddComponent<AITimid>();
            }
            else if (aiTy == AIType.Brave)
            {
                aiBase = role.gameObject.AddComponent<AIBrave>();
            }
            else
            {
                aiBase = role.gameObject.AddComponent<AIBase>();
            }
            aiBase.setModel(aI);
            allScoreMap[userModel.userId] = 0;
            allRoleMap[userModel.userId] = role;
            killCountMap[userModel.userId] = 0;
            dieCountMap[userModel.userId] = 0;

            allRoles.Add(role);
            aIBases.Add(aiBase);
        }
    }



    public void initDinosaur()
    {
        // Each child needs a SphereCollider. Example: a child at (12.7, 0, -3.4) with radius 8.9
        // marks around cell (12, -3) with len 8; the casts truncate toward zero, and the
        // collider's radius is read unscaled.
        for (int i = 0; i < bigDinosaurNode.transform.childCount; i++)
        {

            var transForm = bigDinosaurNode.transform.GetChild(i);
            Vector3 pos = transForm.position;
            SphereCollider col = transForm.GetComponent<SphereCollider>();
            int x = ((int)(pos.x));
            int z = ((int)(pos.z));
            ChangeMassifCircleMap(x, z, 1, (int)col.radius);
        }
    }

    /// <summary>
    /// Marks cells along rays from (x, z), one ray every angle degrees from 0 to 360 inclusive, at
    /// distances 1 to len - 1. angle must be positive or the loop never ends. sin drives x and cos
    /// drives z, so 0 degrees points along +z. Example: angle 90 and len 4 at i = 90 mark (x+1, z),
    /// (x+2, z) and (x+3, z); offsets truncate toward zero, and len of 1 or less marks nothing.
    /// </summary>
    public void ChangeMassifCircleMap(int x,int z,int angle,int len)
    {
     
        Vector3 offsetPos = new Vector3();
        Vector3 dirPos = new Vector3();
        for (int i = 0; i <= 360; i+=angle)
        {
            dirPos.x = Mathf.Sin(i * Mathf.PI / 180);
            dirPos.z = Mathf.Cos(i * Mathf.PI / 180);
            for (int j = 1; j < len; j++)
            {
                offsetPos = dirPos * j;
                int key = GetKey(x + ((int)offsetPos.x), z + ((int)offsetPos.z));
                massif[key] = 1;
            }
        }
    }

    public void DestroyObs(ObstacleCom com)
    {
        // List.Remove does nothing when com is absent.
        obsComs.Remove(com);
    }


    public void UpdateOut() 
    {
        // Half the protection range is the radius kept; obstacles and waypoints are both tested
        // against it.
        float maxR = GameController.Instance.curProtectionRange/2f;

        // Backward iteration keeps indices valid if an entry leaves obsComs during the loop.
        for (int i = obsComs.Count-1; i >= 0; i--)
        {
            obsComs[i].UpdateOut(maxR);
        }

        for (int i = AiPoints.Count- 1; i >= 0; i--)
        {
            // magnitude is measured from the world origin and includes y. Example: a range of 80
            // gives maxR 40, so (30, 0, 30) at about 42.4 is dropped.
            if (AiPoints[i].magnitude> maxR)
            {
                AiPoints.Remove(AiPoints[i]);
            }
        }
        
    }


    public void StopAllAIAction()
    {
        for (int i = 0; i < aIBases.Count; i++)
        {
            aIBases[i].StopAllAction();
        }
    }


    public void AddScoreMap(string userId,float addScore) 
    {
        // Throws if userId was never registered or ClearScoreMap has run since.
        allScoreMap[userId]+= addScore;
    }


    public void ClearScoreMap()
    {
        allScoreMap.Clear();
    }


    /// <summary>
    /// Turns the role toward the origin at its own height, then moves it to a random spawn point
    /// still free in BuildPoints.
    /// </summary>
    public IEnumerator ResetRolePos(Role role) 
    {
        // The short waits put facing and moving on separate frames.
        yield return new WaitForSeconds(0.01f);
        role.transform.LookAt(new Vector3(0,role.transform.position.y,0));
        yield return new WaitForSeconds(0.01f);
        // Unlike getRandomBuildPos this does not remove the point, so it can be chosen again;
        // BuildPoints must not be empty.
        Vector3 pos = BuildPoints[UnityEngine.Random.Range(0, BuildPoints.Count)];
        role.transform.position = pos;
        CameraFollow.Instance.setTarget(role.transform);
        GameController.Instance.selfRole = role;
    }


    private IEnumerator StartGame()
    {
        // After 0.5 seconds the camera starts following. The first game shows the novice tip and
        // later games show the trial view, and every path ends in showGameView.
        yield return new WaitForSeconds(0.5f);
        CameraFollow.Instance.SetStartFollow(true);
        CameraFollow.Instance.SetIsMoveToEnd(true);
       
        if (MyConfig.GameCount == 1)
        {
            ViewController.getInstance().showNoviceStartTipView(() =>
            {
                GameController.Instance.showGameView();
            });
        }
        else 
        {
            ViewController.getInstance().showTrialView(() =>
            {
                GameController.Instance.showGameView();
            },()=> 
            {
                GameController.Instance.showGameView();
            });
        }
        
    }


    public Vector3 getRandomBuildPos()
    {
        // An empty list returns the origin instead of a spawn point.
        if (BuildPoints.Count == 0)
        {
            Debug.Log("getRandomBuildPos  ------------- 随机出生点不够");
            return Vector3.zero;
        }

        Vector3 retVec = BuildPoints[UnityEngine.Random.Range(0, BuildPoints.Count)];
        // Removes the first equal value, so each spawn point is handed out once.
        BuildPoints.Remove(retVec);
        return retVec;
    }


    public Vector3 getRandomPos()
    {
        // Does not remove the point; AiPoints must not be empty.
        return AiPoints[UnityEngine.Random.Range(0, AiPoints.Count)];
    }


    public Vector3 getRandomPropPos()
    {
        // No empty check: PropPoints must hold a point for the key and every weapon placed.
        Vector3 retVec = PropPoints[UnityEngine.Random.Range(0, PropPoints.Count)];
        PropPoints.Remove(retVec);
        return retVec;
    }


    /// <summary>
    /// Nearest living role other than or, or null if there is none; ties keep the earlier entry in
    /// allRoles because the test is strict.
    /// </summary>
    public Role getLatelyRole(Role or) 
    {
        Role backRole = null;
        float lj = float.MaxValue;

        for (int i = 0; i < allRoles.Count; i++)
        {
            var s_role = allRoles[i];
            if (!s_role.GetIsDie() && s_role != or) 
            {
                float curD = Vector3.Distance(s_role.transform.position, or.transform.position);
                if (curD < lj)
                {
                    lj = curD;
                    backRole = s_role;
                }
            }
        }

        return backRole;
    }

    /// <summary>
    /// d starts as the search radius and then holds the best distance so far, so only roles
    /// strictly closer than the starting d count. Unlike the other overload, no role is excluded.
    /// Example: d = 5 with living roles at distances 3 and 4 returns the one at 3.
    /// </summary>
    public Role getLatelyRole(Vector3 pos,float d = float.MaxValue)
    {
        Role backRole = null;

        for (int i = 0; i < allRoles.Count; i++)
        {
            var s_role = allRoles[i];
            if (!s_role.GetIsDie())
            {
                float curD = Vector3.Distance(s_role.transform.position, pos);
                if (curD < d)
                {
                    d = curD;
                    backRole = s_role;
                }
            }
        }

        return backRole;
    }



    /// <summary>
    /// 创建辅助道具
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="type"></param>
    public void BuildBuffect(Vector3 pos,BuffModelType type)
    {
        
        // Picks a random buff of the given type, spawns its prefab 0.1 above pos and hands the
        // buff its model.
        BuffModel buffModel = ModelManager.getInstance().getRanBuffByType(type);
        GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + buffModel.prefab));
        GO.transform.position = pos + new Vector3(0,0.1f,0);
        var buffCom = GO.GetComponent<BuffCom>();
        buffCom.SetModel(buffModel);
    }

    /// <summary>
    /// 创建武器道具
    /// </summary>
    /// <param name="weaponModel"></param>
    /// <param name="buildPoint"></param>
    public void BuildWeapon(WeaponModel weaponModel, Vector3 buildPoint)
    {
        GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + weaponModel.prefab));
        GO.transform.position = buildPoint;
        // Random yaw plus 90 degrees about z.
        GO.transform.Rotate(new Vector3(0, UnityEngine.Random.Range(0, 360), 90f));
        PropWeapon weapon = GO.GetComponent<PropWeapon>();
        weapon.setModel(weaponModel);
        GO.AddComponent<RippleAni>().Play(new Vector3(buildPoint.x, 0.5f, buildPoint.z), new Vector3(buildPoint.x, 1, buildPoint.z), 0.3f, Space.World);
        weapon.AddEffect();
    }
    public GameObject BuildDinosaur(Vector3 pos, string name)
    {
        GameObject GO = Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + name));
        GO.transform.position = pos;
        return GO;
    }



    bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Up to 30 random tries inside a sphere of radius range; SamplePosition accepts a NavMesh
        // point within 1 unit of each try. Returns false with Vector3.zero when every try fails.
        for (int i = 0; i < 30; i++)
        {
            UnityEngine.AI.NavMeshHit hit;
            Vector3 randompoint = center + UnityEngine.Random.insideUnitSphere * range;
            if (UnityEngine.AI.NavMesh.SamplePosition(randompoint, out hit, 1.0f, UnityEngine.AI.NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }



    /// <summary>
    /// 创建树木
    /// </summary>
    public IEnumerator CreateTrees()
    {
        // selfRole must be set by the time this wait ends.
        yield return new WaitForSeconds(0.1f);
        Vector3 myPos = GameController.Instance.selfRole.transform.position;

        int curX = ((int)myPos.x);
        int curZ = ((int)myPos.z);

        // Example: BuildTreeWidth 40 and BuildTreeLength 60 give x from curX - 20 to curX + 19 and
        // z from curZ - 20 to curZ + 39, because the 10-cell margin shifts the z range forward.
        int x_Width = MyConfig.config.BuildTreeWidth / 2;
        int wh_widthh = 10; //边界
        int z_len = MyConfig.config.BuildTreeLength / 2;
        for (int x = (curX - x_Width); x < (curX + x_Width); x++)
        {
            for (int z = (curZ - (z_len - wh_widthh)); z < (curZ + (z_len + wh_widthh)); z++)
            {
                // Only every third cell on each axis can hold a tree; C# % keeps the sign, but
                // negative multiples of 3 still give 0.
                if (x % 3 == 0 && z % 3 == 0)
                {
                    int key = GetKey(x, z);
                    // Cells within 7 of the player on both axes are marked without a tree, leaving
                    // a clear square at the spawn.
                    if (Mathf.Abs(x-curX) <= 7 && Mathf.Abs(z - curZ) <= 7)
                    {
                        massif[key] = 1;
                    }
                    else if (!massif.ContainsKey(key))
                    {
                        CheckAndCreateTree(x, z);
                    }
                }
            }
        }
    }


    public int GetKey(int x,int z)
    {
        // Packs a cell into one int; keys stay distinct while |z| < 5000. Example: (3, -6) gives
        // 29994.
        return x * 10000 + z;
    }

    public void CheckAndCreateTree(int x, int z)
    {
        int key = GetKey(x, z);
        // The cell is marked before the NavMesh test, so a cell with no NavMesh nearby is never
        // tried again.
        if (massif.ContainsKey(key))
        {
            return;
        }
        else 
        {
            massif[key] = 1;
        }

        Vector3 comVec;
        // Only the success flag is used; the tree is placed near (x, z), not at the sampled point.
        bool b = RandomPoint(new Vector3(x,0,z), 1, out comVec);
        if (!b)
        {
            return;
        }

        Vector2 centerDis = new Vector2(x, z);

        Vector3 offSetVec = new Vector3();

        List<GameObject> treeObjs = new List<GameObject>();
        for (int i = 0; i < 1; i++)
        {
            GameObject GOr;

            GameObject prefab;
            // The tree set depends on distance from the world origin on XZ: over 100 uses tree_gs,
            // over 50 tree_ys, otherwise tree_rs. Example: (60, 90) is about 108 away, so tree_gs.
            if (centerDis.magnitude > 100)
            {
                prefab = tree_gs[UnityEngine.Random.Range(0, tree_gs.Length)];
            }
            else if(centerDis.magnitude > 50)
            {
                prefab = tree_ys[UnityEngine.Random.Range(0, tree_ys.Length)];
            }
            else 
            {
                prefab = tree_rs[UnityEngine.Random.Range(0, tree_rs.Length)];
            }
            // Jitter of up to half a unit on each axis, with y at 0.
            offSetVec.x = UnityEngine.Random.Range(x - 0.5f, x + 0.5f) ;
            offSetVec.z = UnityEngine.Random.Range(z - 0.5f, z + 0.5f);
            Quaternion quaternion = Quaternion.Euler(0, 0, 0);
            GOr = Utils.CreateInstance(prefab,treeNode,offSetVec,quaternion);
            // Uniform random scale from 0.8 to 1.3.
            float r = UnityEngine.Random.Range(0.8f, 1.3f);
            GOr.transform.localScale = new Vector3(r,r,r);
            ObstacleCom obstacleCom = GOr.GetComponent<ObstacleCom>();
            // Only trees whose prefab name has an attack model become tracked obstacles;
            // obstacleCom is still used below, so every tree prefab needs an ObstacleCom.
            if (ModelManager.getInstance().attackModelMap.ContainsKey(prefab.name))
            {
                obstacleCom.setModel(ModelManager.getInstance().attackModelMap[prefab.name]);
                obstacleCom.hide();
                obsComs.Add(obstacleCom);
            }
            else 
            {
                Debug.Log("没有查找到障碍物 ---- " + prefab.name);
            }

            treeObjs.Add(GOr);

            var fab = GOr.GetComponent<GPUInstancerPrefab>();
            obstacleCom.SetInstancerPrefab(fab);
            // Every tree is registered with the GPU instancer, whether tracked or not.
            AddTreePrefabInstance(fab);
        }
    }


    public void ClearTreePrefabInstance(GPUInstancerPrefab fab)
    {
        // treeFabs keeps an instance from being removed twice; only prototypes with
        // addRuntimeHandlerScript are handled.
        if (fab.prefabPrototype.addRuntimeHandlerScript && treeFabs.Contains(fab))
        {
            GPUInstancerAPI.RemovePrefabInstance(prefabManager, fab);
            treeFabs.Remove(fab);
        }
    }

    public void AddTreePrefabInstance(GPUInstancerPrefab fab)
    {
        // Adds each instance to the instancer once, recording it in treeFabs.
        if (fab.prefabPrototype.addRuntimeHandlerScript)
        {
            if (!treeFabs.Contains(fab))
            {
                GPUInstancerAPI.AddPrefabInstance(prefabManager, fab);
                treeFabs.Add(fab);
            }
        }
    }




    public void CheckPosCreateTree(int x,int z) 
    {
        // Reruns CreateTrees around the self role's current position; marked cells are skipped, so
        // only new cells get trees.
        StartCoroutine(CreateTrees());
    }

    public IEnumerator CreateTreeToPos(int x,int z)
    {
        yield return new WaitForSeconds(0.1f);
        int x_Width = MyConfig.config.BuildTreeWidth / 2;
        int z_Width = MyConfig.config.BuildTreeLength / 2;

        // Walks the four edge lines of the area around (x, z): off-lattice cells are only marked,
        // and lattice cells go to CheckAndCreateTree. Example: x = 30 with BuildTreeWidth 40 gives
        // columns at x = 10 and x = 50.
        int st_x = x - x_Width;
        int wh_widthh = 10; //边界
        for (int i = z - z_Width; i < z + z_Width; i++)
        {
            if (!massif.ContainsKey(GetKey(st_x, i)))
            {
                if (st_x % 3 != 0 || i % 3 != 0)
                {
                    massif[GetKey(st_x, i)] = 1;
                }
                else 
                {
                    CheckAndCreateTree(st_x, i);
                }
            }
        }

        st_x = x + x_Width;
        for (int i = z - z_Width; i < z + z_Width; i++)
        {
            if (!massif.ContainsKey(GetKey(st_x, i)))
            {
                if (st_x % 3 != 0 || i % 3 != 0)
                {
                    massif[GetKey(st_x, i)] = 1;
                }
                else
                {
                    CheckAndCreateTree(st_x, i);
                }
            }
        }

        // st_x now holds a z coordinate for the two rows, both offset by the 10-cell margin.
        // Example: z = 0 with BuildTreeLength 60 gives rows at z = 40 and z = -20.
        st_x = z + z_Width + wh_widthh;
        for (int i = x - x_Width; i < x + x_Width; i++)
        {
            if (!massif.ContainsKey(GetKey(i, st_x)))
            {
                if (i % 3 != 0 || st_x % 3 != 0)
                {
                    massif[GetKey(i, st_x)] = 1;
                }
                else
                {
                    CheckAndCreateTree(i, st_x);
                }
            }
        }


        st_x = z - z_Width + wh_widthh;
        for (int i = x - x_Width; i < x + x_Width; i++)
        {
            if (!massif.ContainsKey(GetKey(i, st_x)))
            {
                if (i % 3 != 0 || st_x % 3 != 0)
                {
                    massif[GetKey(i, st_x)] = 1;
                }
                else
                {
                    CheckAndCreateTree(i, st_x);
                }
            }
        }
    }
}
