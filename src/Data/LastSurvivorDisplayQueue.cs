using Assets.Script.UI;

namespace Assets.Script.Data
{
    /// <summary>
    /// Survivor screens of scenario 6 waiting to be shown; Update, run every frame, shows the
    /// next one once no survivor screen is up.
    /// </summary>
    public class LastSurvivorDisplayQueue
    {
        private int _pendingCount;

        public void Enqueue()
        {
            _pendingCount++;
        }

        public void Update()
        {
            if (_pendingCount == 0)
            {
                return;
            }
            UIPanelBase panel = UIManager.Instance.GetPanel(UIPanelType.Survivor);
            if (panel != null && panel.gameObject.activeSelf)
            {
                return;
            }
            _pendingCount--;
            UIManager.Instance.ShowPanel(UIPanelType.Survivor);
        }
    }
}
