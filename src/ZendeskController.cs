/*
 * Submits player support requests to a ticket service over HTTP using BestHTTP. The CreateTicket
 * overloads fill in the character name and, when present, the account email. Bug reports go
 * through UploadFile first, whose callback calls the final overload with the returned token, or
 * with null if the upload failed, so a bug ticket is created either way. The final overload posts
 * the ticket as JSON. CreateTicketCallback reports the outcome through a blocker signal, a notice
 * popup and ticketSubmitted.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using BestHTTP;
using BestHTTP.Authentication;
using CaldaNex;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Newtonsoft.Json.Linq;

public class ZendeskController : IZendeskController
{
    private readonly SignalBus _signalBus;
    private readonly ICharacterController _characterController;
    private readonly IAccountManagementController _accountManagementController;

    [Inject]
    public ZendeskController(
        SignalBus signalBus,
        ICharacterController aCharacterController,
        IAccountManagementController accountManagementController)
    {
        _accountManagementController = accountManagementController;
        _signalBus = signalBus;
        BestHTTP.HTTPManager.Setup();
        _characterController = aCharacterController;
    }
    
    /// <summary>
    /// fileUploaded must be true for the token argument to be attached, and UploadFile clears it
    /// before each upload.
    /// </summary>
    private string fileToken;
    private bool fileUploaded;


    /// <summary>
    /// This is null while a request is pending, then true or false once CreateTicketCallback sees
    /// the response.
    /// </summary>
    public bool? ticketSubmitted { get; set; }

    public void CreateTicket(string aSubject, string aComment, string aType)
    {
        var aName =  _characterController.Name;
        string aEmail = null;
        // The null-conditional chain leaves aEmail null when the account, its document or the
        // email is missing or blank.
        if (!string.IsNullOrWhiteSpace(_accountManagementController?.Account?.PlayerDocument?.PlayerEmail?.Email))
        {
            aEmail = _accountManagementController?.Account?.PlayerDocument?.PlayerEmail?.Email;
        }
    
        CreateTicket(aName, aEmail, aSubject, aComment, aType);
    }
    
    public void CreateTicket(string aEmail, string aSubject, string aComment, string aType)
    {
        var aName = _characterController.Name;
        CreateTicket(aName, aEmail, aSubject, aComment, aType);
    }

    public void CreateTicket(string aName, string aEmail, string aSubject, string aComment, string aType)
    {
        // if bug, POST the file, then create ticket
        if(aType.Equals("bug"))
        {
            // aType must not be null. The match is case sensitive, so only exactly "bug" goes
            // through the upload first.
            UploadFile(aName, aEmail, aSubject, aComment, aType);
            return;
        }
        CreateTicket(aName, aEmail, aSubject, aComment, aType, null);
    }

    public void CreateTicket(string aName, string aEmail, string aSubject, string aComment, string aType, string aToken)
    {
        // Shows the loading blocker; CreateTicketCallback later fires Complete or Failed for the
        // same source.
        _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Loading, GetType().Name));
    
        ticketSubmitted = null;
        var request = new BestHTTP.HTTPRequest(new Uri(ZendeskSettings.RequestUri + "/api/v2/tickets.json"), BestHTTP.HTTPMethods.Post, CreateTicketCallback);

        // The user name is the agent email with a /token suffix, and the password is the token
        // setting.
        request.Credentials = new Credentials(ZendeskSettings.AgentEmail + "/token", ZendeskSettings.Token);
        request.SetHeader("Accept", "application/json");
        request.AddHeader("Content-Type", "application/json");
        VersionInformation versionInfo = Resources.Load("VersionInformation") as VersionInformation;
        // Builds a tag such as v.1.2.3.4 from the Major, Minor, Revision and Build of the
        // VersionInformation asset.
        string appVersion = String.Format("v.{0}.{1}.{2}.{3}", versionInfo.Major, versionInfo.Minor, versionInfo.Revision,
            versionInfo.Build);
        
        var ticket = new NewTicket();
        
        Comment comment;
        // Without a token or a confirmed upload, the comment carries only its body, and uploads
        // stays null.
        if (string.IsNullOrEmpty(aToken) || !fileUploaded)
        {
            comment = new Comment()
            {
                body = aComment
            };
        }
        else
        {
            comment = new Comment()
            {
                body = aComment,
                uploads = new string[] {aToken},
            };
        }

        // Tags hold the version string and the lowercased type; requester_id and type are not set
        // here.
        ticket.ticket = new Ticket()
        {
            requester = new Requester()
            {
                name = aName,
                email = aEmail
            },
            subject = aSubject,
            comment = comment,
            tags = new List<string>() {appVersion, aType.ToLower()}
        };
    
        // Default serializer settings keep null and zero members, so those unset fields are sent
        // too.
        request.RawData = System.Text.Encoding.UTF8.GetBytes((JsonConvert.SerializeObject(ticket)));
        request.Send();
    }

    public void UploadFile(string aName, string aEmail, string aSubject, string aComment, string aType)
    {
        _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Loading, GetType().Name));
    
        fileUploaded = false;
        
        // These HTTPManager settings are static, so they stay in effect for later requests,
        // including the ticket post.
        HTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds(15);
        HTTPManager.KeepAliveDefaultValue = false;
        HTTPManager.UseAlternateSSLDefaultValue = false;

        var request = new BestHTTP.HTTPRequest(new Uri(ZendeskSettings.RequestUri +  "/api/v2/uploads.json"), BestHTTP.HTTPMethods.Post,
            (BestHTTP.HTTPRequest _request, BestHTTP.HTTPResponse _response) => {
                // No response, or any status other than 201, fires Failed and still creates the
                // ticket, just without a token.
                if( _response == null || _response.StatusCode != 201 ) {
                    _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Failed, GetType().Name));
                    Debug.Log("Error uploading file\n" +  _response?.DataAsText);
                    fileUploaded = false;
                    CreateTicket(aName, aEmail, aSubject, aComment, aType, null);
                }
                else {
                    _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Complete, GetType().Name));
                    fileUploaded = true;
                    var result = JObject.Parse(_response.DataAsText);
                    // The token is read from upload.token in the response JSON.
                    fileToken = result["upload"]["token"].Value<string>();
                    CreateTicket(aName, aEmail, aSubject, aComment, aType, fileToken);
                }
            }
        );
        request.Credentials = new Credentials(ZendeskSettings.AgentEmail + "/token", ZendeskSettings.Token);
        request.AddHeader("Content-Type", "application/binary");
        request.AddHeader("Accept", "text/plain");
        request.IsKeepAlive = false;
        request.Send();
    }

    private void CreateTicketCallback(BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response)
    {
        NoticePopup.Signal s;
        // Only 201 Created counts as success.
        if (response == null || response.StatusCode != 201)
        {
            _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Failed, GetType().Name));
            ResponseRoot root = null;
            try
            {
                // The body is parsed only to check for details; text that is not valid JSON leaves
                // root null.
                root = response != null ? JsonConvert.DeserializeObject<ResponseRoot>(response.DataAsText) : null;
            }
            catch (JsonException)
            {
                root = null;
            }
            var button = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Ok, () => { });
            // A 422 status gets the submit-failed text; every other failure shows the
            // create-failed text, with or without details.
            if (response != null && response.StatusCode == 422) //unprocessable entity  
            {
                s = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Errors.zendeskSubmitFailed,button);
            } 
            else if (root?.details != null)
            {
                s = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Errors.zendeskCreateFailed, button);
            }
            else
            {
                s = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Errors.zendeskCreateFailed, button);
            }
            ticketSubmitted = false;
        }
        else
        {
            _signalBus.Fire(new Blocker.Signal(Blocker.Source.GameSparks, Blocker.Status.Complete, GetType().Name));
            var button = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Ok, () => { });
            s = new NoticePopup.Signal(I2.Loc.ScriptLocalization.Notices.zendeskCreateSuccess, button);
            ticketSubmitted = true;
        }
        // Exactly one popup signal is fired on every path, after ticketSubmitted is set.
        _signalBus.Fire(s);
    }
}
