/*
 * Lets the player report a faulty question. Init records the question id, and a click asks for
 * confirmation. Yes shows a loading popup while ReportError is sent, then replaces it with a
 * confirmation. The game session service comes from the webservice locator, and localization from
 * the service container.
 */
using System.Collections.Generic;
using Evolution;
using Evolution.Common;
using Evolution.Interfaces;
using Evolution.UI.Popup;
using Evolution.Webservice;
using QuizCore.Webservice.Interfaces;
using UnityEngine;

public class ReportErrorInQuestionButtonBehaviour : MonoBehaviour, IClickable
{
    private IGameSessionService _gameSessionService;
    private ILocalization _localization;
    private int _questionId;

    private void Awake()
    {
        _gameSessionService = Singleton<WebserviceLocator>.Instance.GetService<IGameSessionService>();
        _localization = Singleton<ServiceContainer>.Instance.GetService<ILocalization>();
    }

    /// <summary>
    /// Must be called before a click; otherwise the report uses the default id 0.
    /// </summary>
    public void Init(int questionId)
    {
        _questionId = questionId;
    }

    public void OnClick()
    {
        var model = new Dictionary<PopupElements, string>
        {
            {PopupElements.Message, _localization.GetText("ReportQuestionErrorDesc")},
            {PopupElements.PrimaryButton, _localization.GetText("Yes")},
            {PopupElements.SecondaryButton, _localization.GetText("No")}
        };
        IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(model, PopupElements.Message | PopupElements.PrimaryButton | PopupElements.SecondaryButton,
            OnPopupResponseReceived);
        PopupRequest.Send(PopupPriority.High, popup, false);
    }

    private void OnPopupResponseReceived(PopupElements response)
    {
        // Any answer other than Yes ends here without contacting the service.
        if (response != PopupElements.PrimaryButton)
        {
            return;
        }

        IPopup loadingPopup = MonoSingleton<PopupFactory>.Instance.CreateLoadingPopup(_localization.GetText("PleaseWait"));
        PopupRequest.Send(PopupPriority.High, loadingPopup, false);
        // The callback ignores whatever ReportError passes back, so the confirmation appears
        // whenever it is called. loadingPopup is captured by the delegate, not stored in a field.
        _gameSessionService.ReportError(_questionId, delegate
        {
            loadingPopup.Kill(null);
            var model = new Dictionary<PopupElements, string>
            {
                {PopupElements.Message, _localization.GetText("ErrorSentDesc")},
                {PopupElements.PrimaryButton, _localization.GetText("Ok")}
            };
            IPopup popup = MonoSingleton<PopupFactory>.Instance.Create(model, PopupElements.Message | PopupElements.PrimaryButton);
            PopupRequest.Send(PopupPriority.High, popup, false);
        });
    }
}
