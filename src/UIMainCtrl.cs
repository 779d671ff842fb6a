/*
 * Main menu controller. It shows the player's role with the equipped or trial weapon, reveals menu
 * buttons and guided tutorial steps as the played-game count grows, and keeps the sign-in and skin
 * red dots current. Start sets up the screen and then subscribes to the weapon, role, trial,
 * sign-in and coin events, and each handler updates only the part it affects. OnDestroy removes
 * the same five handlers. The static instance is set in Awake so other code can reach the menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainCtrl : UnityEngine.MonoBehaviour 
{
	public static UIMainCtrl instance;

	//一些插口
	public GameObject btnSignin;
	public GameObject signinRed;
	public GameObject btnSkin;
	public GameObject skinRed;

	//开始按钮
	public GameObject btnStart;

	//属性节点
	public GameObject PropertyPanel;

	//假的武器按钮
	public GameObject btnWeapon;

	//属性列表
	public PropertyItem[] propertyItems;

	//角色节点
	public GameObject roleNode;

    public UIModelRotation roleRo;

    //角色以及武器
    private Role role;

	//金币钢板
	public GameObject coinPlane;


	void Awake()
	{
		instance = this;
		// ViewController is given this canvas in Awake, before Start opens any views.
		ViewController.getInstance().setCanvas(gameObject);

        DataReportManager.getInstance().RepertByTime(DataReportEventId.loadInterface,
            MyConfig.ResetCurTime());
    }

	void Start () 
	{
		updatePropertyItem();

		AudioManager.Am.PlayMusic("bgm_mountain_forest_1");

        // Menu parts appear by games played: properties from 1, sign-in from 2 and the skin shop
        // from 3. After two games, for example, the skin button is still hidden.
        PropertyPanel.SetActive(MyConfig.GameCount >= 1);
        btnSignin.SetActive(MyConfig.GameCount >= 2);
        btnSkin.SetActive(MyConfig.GameCount >= 3);

        // InitRole runs before the tutorial steps. At most one of the three steps applies, since
        // each one checks a different GameCount: 0, 1 or 3.
        InitRole();
        InitBtnWeaponNovice();
        InitPropertyNovice();
        InitSkinNovice();

        // Sign-in opens on its own when the count is exactly 2. After that it opens only when the
        // user has not signed in and IsStartGame is false.
        if(MyConfig.GameCount == 2)
        {
            onSigninClick();
        }
        else if (!MyConfig.IsStartGame && !SigninManager.getInstance().getIsSignin() &&
            MyConfig.GameCount > 2
            )
        {
            onSigninClick();
        }

        

        signinRed.SetActive(!SigninManager.getInstance().getIsSignin());

        ChangeCoinHandle();
       

        RegistEvent();
    }

    private void RegistEvent()
    {
        EventDispatcher.GameEvent.Regist<int>(EventID.NOTICE_WEAPONICON_REFRESH, TrialWeaponHandle);
        EventDispatcher.GameEvent.Regist<int>(Event.ChangeWeaponId, ChangeWeaponHandle);
        EventDispatcher.GameEvent.Regist<int>(Event.ChangeRoleId, ChangeRoleHandle);

        EventDispatcher.GameEvent.Regist<int>(EventDispatcher.EventId.SigninCount, SigninHandle);

        EventDispatcher.GameEvent.Regist(EventType.ChangeCoin, ChangeCoinHandle);
    }

    private void OnDestroy()
    {
        // Each subscription made in RegistEvent is removed here with the same event id and
        // handler.
        EventDispatcher.GameEvent.UnRegist<int>(EventID.NOTICE_WEAPONICON_REFRESH, TrialWeaponHandle);
        EventDispatcher.GameEvent.UnRegist<int>(Event.ChangeWeaponId, ChangeWeaponHandle);
        EventDispatcher.GameEvent.UnRegist<int>(Event.ChangeRoleId, ChangeRoleHandle);

        EventDispatcher.GameEvent.UnRegist<int>(EventDispatcher.EventId.SigninCount, SigninHandle);
        EventDispatcher.GameEvent.UnRegist(EventType.ChangeCoin, ChangeCoinHandle);
    }

    public IEnumerator Text()
    {
        yield return new WaitForSeconds(0.5f);
        RectTransform rt = btnWeapon.GetComponent<RectTransform>();
        ViewController.getInstance().showNoviceView(rt, new CompleteCallBack(() =>
        {
            Debug.Log("关闭");
        }));
    }

    //初始化左上角的武器按钮
    public void InitBtnWeaponNovice()
    {
        if (MyConfig.GameCount != 0)
            return;

        var rt = btnWeapon.GetComponent<RectTransform>();
        // In the first game the weapon button is highlighted, and finishing that guide triggers
        // the button's skip-ad click.
        ViewController.getInstance().showNoviceView(rt,new CompleteCallBack(() =>
        {
            BtnWeaponStart skinTry = btnWeapon.GetComponent<BtnWeaponStart>();
            skinTry.OnSkipAdClick();
        }));
    }

    //初始化开始按钮
    public void InitStartNovice()
    {
        if (MyConfig.GameCount != 0)
            return;

        var rt = btnStart.GetComponent<RectTransform>();
        // Completing the start-button guide runs onStartClick.
        ViewController.getInstance().showNoviceView(rt,new Vector2(),100, new CompleteCallBack(() =>
       {
           onStartClick();
       }));
    }

    //初始化属性
    public void InitPropertyNovice()
    {
        if (MyConfig.GameCount != 1)
            return;

        var rt = propertyItems[0].GetComponent<RectTransform>();
        ViewController.getInstance().showNoviceView(rt, new CompleteCallBack(() =>
        {
            PropertyItem item = rt.GetComponent<PropertyItem>();
            item.onCllick();
        }));
    }

    //初始化皮肤
    public void InitSkinNovice()
    {
        if (MyConfig.GameCount != 3)
            return;

        var rt = btnSkin.GetComponent<RectTransform>();
        // The skin guide is made compulsory, and OnBtnClick is called on it right away instead of
        // waiting for the player.
        NoviceView view = ViewController.getInstance().showNoviceView(rt,false,true, new CompleteCallBack(() =>
        {
            onSkinClick();
           
        }));

        view.SetItCompulsory(true);
        view.OnBtnClick();
    }

    //初始化角色
    public void InitRole()
	{
		// Rebuilding replaces any previous role, which is also how a role change is shown.
		if(role != null)
		{
			Destroy(role.gameObject);
        }

        ModelManager mm = ModelManager.getInstance();
        // The trial weapon id below is written to u, not to selfUser itself.
        UserModel u = MyConfig.selfUser.copyToNew();
        if (!mm.characterModelMap.ContainsKey(u.roleId))
        {
            Debug.Log("获取角色信息是吧");
            return;
        }

        CharacterModel characterModel = ModelManager.getInstance()
            .characterModelMap[u.roleId];

        //角色
        string roleDir = MyConfig.PrefabDir;
        // An empty prefab name falls back to Role_1 under PrefabDir.
        if (characterModel.prefab == "")
        {
            roleDir += "Role_1";
        }
        else
        {
            roleDir += characterModel.prefab;
        }

        GameObject roleObj = Utils.CreateInstance(Resources.Load<GameObject>(roleDir),
            roleNode);

        roleObj.transform.localPosition = Vector3.zero;
        Role r = roleObj.GetComponent<Role>();
        r.ClearAllCom();
        // A trialWeaponId of -1 means no trial. Otherwise the trial weapon is shown instead of the
        // equipped one, so trial 7 displays weapon 7 even when weaponId is 3.
        if(SkinManager.getInstance().trialWeaponId != -1)//武器试用
        {
            u.weaponId = SkinManager.getInstance().trialWeaponId;
        }

        r.SetUserModel(u);
        // The weapon id is also used as the skin id to look up the weapon's prefab.
        r.ResetWeapon(ModelManager.getInstance().weaponModelMap[u.weaponId],
            ModelManager.getInstance().skinModelMap[u.
           weaponId].skin_prefab);

        r.HideItemUI();

        // ChangeMove(false), together with the rotator target below, makes this role a display
        // model that the player turns by dragging.
        r.ChangeMove(false);

        role = r;

        //初始化选择角色
        roleRo.SetTarget(r.transform);

        
    }

	//更新属性栏
	public void updatePropertyItem()
	{
		for (int i = 0; i < propertyItems.Length; i++)
		{
			propertyItems[i].updateItem();
		}
	}

	//关闭一个窗口
	public void CloseWindow(ClosableWindowCtrl window)
	{
		Destroy(window.gameObject);
	}

	//显示加载界面
	public void ShowLoadingWindow()
	{

	}

	//点击一些按钮
	public void onSettingClick()
	{
		ViewController.getInstance().AddView("SettingView", false);
	}

	//点击免费金币
	public void onFreeClick()
	{
		ViewController.getInstance().AddView("FreeCoinView", false);
	}

	//点击皮肤
	public void onSkinClick()
	{
        ViewController.getInstance().AddView("SkinView",true);
    }

	//开始按钮
	public void onStartClick()
	{
        
		// The game count rises before the scene loads, so the next visit to the menu unlocks the
		// next stage.
		MyConfig.AddGameCount(1);
        MyConfig.ResetCurTime();
		LoadManager.LoadScene(LoadManager.GameSceneName);
	}

	//点击签到
	public void onSigninClick()
	{
		ViewController.getInstance().AddView("SigninView", true);
    }

	//换角色
	private void ChangeRoleHandle(int id)
	  {
		  // The id is ignored, because InitRole reads the role id from the user again.
		  InitRole();
	  }

	//换武器
	private void ChangeWeaponHandle(int id)
	{
		// Only the weapon is swapped, on the role that already exists.
		WeaponModel weaponModel = ModelManager.getInstance().weaponModelMap[id];
		role.ResetWeapon(weaponModel);
    }

	//武器试用
	private void TrialWeaponHandle(int id)
	{
		// Once a trial weapon is applied, the skin and weapon buttons are hidden. In the first
		// game the guide then moves on to the start button.
		btnSkin.SetActive(false);
        btnWeapon.SetActive(false);

        WeaponModel weaponModel = ModelManager.getInstance().weaponModelMap[id];
		role.ResetWeapon(weaponModel);

        //如果是个新人
        if (MyConfig.GameCount != 0)
            return;

        InitStartNovice();
    }

    //签到
    private void SigninHandle(int num)
	{
		signinRed.SetActive(!SigninManager.getInstance().getIsSignin());
	}

    //更换金币
    private void ChangeCoinHandle()
	{
		SkinModel m1 = SkinManager.getInstance().getCanBePurchasedSkin(SkinType.Weapon);
		SkinModel m2 = SkinManager.getInstance().getCanBePurchasedSkin(SkinType.Role);
		// One red dot covers both types. It shows when either type has a skin that
		// getCanBePurchasedSkin returns.
		skinRed.SetActive(m1 != null || m2 != null);
    }
}
