/*
 * On click, opens _webPage through WebManager when GUIHelper's internet check passes, without
 * logging a page view.
 */
using UnityEngine;

public class ShowWebPageButton : MonoBehaviour
{
    [SerializeField]
    public string _webPage = null;

    [SerializeField]
    public bool _isButtonActivated = true;

    private void OnClick()
    {
        if(GUIHelper.CheckInternetAvailability())
        {
            ManagerSingleton<WebManager>.Instance.ShowWebpage(_webPage);
        }
    }
}
