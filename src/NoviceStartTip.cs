/// <summary>
/// The start click runs the stored success callback and then destroys the view, so SetCallBack must
/// be called first.
/// </summary>
public class NoviceStartTip: ViewBase
{
    public SuccessCallBack success;

    public void SetCallBack(SuccessCallBack success)
    {
        this.success = success;
    }

    public void onStartClick()
    {
        success();
        destroyView();
    }
}
