/// <summary>
/// Callback signatures. The coin animation ones pass a coin count, and ProgressHandle also passes a
/// progress value.
/// </summary>
public delegate void CompleteCallBack();
public delegate void SuccessCallBack();
public delegate void FailCallBack();
public delegate void Act();

// 金币动画回调
public delegate void FirstHandle(int coin);
public delegate void ProgressHandle(int coin, float progress);
public delegate void EndHandle(int coin);
