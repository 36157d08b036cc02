/*
 * Validates login input held in UI-bound properties and forwards login, account creation and
 * password reset to injected controllers. Login validation failures are reported through the
 * SignalBus as toaster signals with localized error text, while an invalid password-reset email is
 * ignored without any message. OnLoad shows the create-account panel and hides the login panel.
 */
using CaldaNex.Assets.Scripts.Data;
using CaldaNex;
using CaldaNex.Data;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using CaldaNex.View;
using GameSparks.Core;
using I2.Loc;
using UnityEngine;
using Zenject;

public class LoginView : BaseView
{
    public string Username { get; set; }
    public string DesiredUsername { get; set; }
    public string Password { get; set; }
    public string ForgotPasswordEmail { get; set; }

    private IAccountManagementController _accountManagement;
    private IAuthenticationController _credentialsController;

    private SignalBus _signalBus;

    [SerializeField]
    private GameObject _createAccountGameObject;

    [SerializeField]
    private GameObject _loginAccountGameObject;

    [Inject]
    public void Construct(IAudioController audioController, IAccountManagementController accountManagement, IAuthenticationController credentialsController, SignalBus signalBus)
    {
        _signalBus = signalBus;
        _credentialsController = credentialsController;
        _accountManagement = accountManagement;
    }

    protected override void OnLoad(params object[] parameters)
    {
        _createAccountGameObject.SetActive(true);
        _loginAccountGameObject.SetActive(false);
    }

    public void Login()
    {
        // IsEmail is a string extension, so the username must look like an email address; this
        // check runs before the password check, so each attempt produces at most one toast.
        if (!Username.IsEmail())
        {
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.regex_invalid_email, true));
            return;
        }

        if (string.IsNullOrWhiteSpace(Password))
        {
            _signalBus.Fire(new Toaster.Signal(ScriptLocalization.Errors.empty_password, true));
            return;
        }

        _credentialsController.Login(Username, Password, true);
    }

    public void CreateAccount()
    {
        // Only failures come back here, through OnCreateAccountError, which passes the GSError
        // straight into a toaster signal.
        _accountManagement.CreateAccount(OnCreateAccountError);
    }

    private void OnCreateAccountError(GSError error)
    {
        _signalBus.Fire(new Toaster.Signal(error));
    }

    public void OpenTermsOfService()
    {
        Application.OpenURL(ExternalLinks.TermsOfService);
    }

    public void SubmitPasswordReset()
    {
        // Unlike Login, an invalid address returns here without firing any toast.
        if (!ForgotPasswordEmail.IsEmail())
        {
            return;
        }

        _accountManagement.ResetPassword(ForgotPasswordEmail);
    }
}
