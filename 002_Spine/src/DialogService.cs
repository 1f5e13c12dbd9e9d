/*
 * Keeps a single persistent DialogService that owns the game's dialog views and forwards
 * subscription calls to them. Awake keeps the first instance across scene loads and fills in the
 * two main dialog views from its children when they are unassigned. Subscribe and Unsubscribe pass
 * the call to all seven views, but only after the base call succeeds. IsDialogShowing lets other
 * code ask whether any dialog-type view is currently visible.
 */
using UnityEngine;
using UnityEngine.UI;
using SolmeLin;
using Facebook.Unity;

public class DialogService : StateableActor
{
    /// <summary>
    /// Rich-text prefix that colours this class's log messages.
    /// </summary>
    public const string TAG = "<color=green><b>DialogService: </b></color>";

    /// <summary>
    /// Static, so callers need no reference to the service. It returns false when no instance
    /// exists. The notification view is not checked, so a visible notification alone does not count
    /// as a dialog.
    /// </summary>
    public static bool IsDialogShowing
    {
        get
        {
            if (_instance != null)
            {
                if (_instance.janeDialogView.gameObject.activeInHierarchy || _instance.dialogView.gameObject.activeInHierarchy || _instance.promotionView.gameObject.activeInHierarchy || _instance.rewardView.gameObject.activeInHierarchy || _instance.facebookShareView.gameObject.activeInHierarchy || _instance.supportView.gameObject.activeInHierarchy)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }

    private static DialogService _instance;
    public JaneDialogView janeDialogView;
    public DialogView dialogView;
    public PromotionView promotionView;
    public RewardView rewardView;
    public NotificationView notificationView;
    public FacebookShareView facebookShareView;
    public SupportView supportView;

    protected override void Awake()
    {
        // A duplicate destroys itself and returns before base.Awake; disabled, it does not reach
        // Start either, so it never sets up or subscribes anything.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Debug.LogWarning(TAG + "Instance already present. Destroying...");
            Destroy(gameObject);
            enabled = false;
            return;
        }
        DontDestroyOnLoad(gameObject);

        base.Awake();

        // The search includes inactive children, so views that start hidden are still found.
        if (janeDialogView == null)
        {
            janeDialogView = GetComponentInChildren<JaneDialogView>(true);
        }
        if (dialogView == null)
        {
            dialogView = GetComponentInChildren<DialogView>(true);
        }
    }

    public override bool Subscribe()
    {
        // The other five views have no fallback lookup, so they must already be assigned when
        // these calls run.
        if (base.Subscribe())
        {
            janeDialogView.Subscribe();
            dialogView.Subscribe();
            promotionView.Subscribe();
            rewardView.Subscribe();
            notificationView.Subscribe();
            facebookShareView.Subscribe();
            supportView.Subscribe();
            return true;
        }
        return false;
    }

    public override bool Unsubscribe()
    {
        if (base.Unsubscribe())
        {
            janeDialogView.Unsubscribe();
            dialogView.Unsubscribe();
            promotionView.Unsubscribe();
            rewardView.Unsubscribe();
            notificationView.Unsubscribe();
            facebookShareView.Unsubscribe();
            supportView.Unsubscribe();
            return true;
        }
        return false;
    }

    public override void ConstructAvailableStates()
    {

    }
}
