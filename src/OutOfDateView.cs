/*
 * View for an outdated app: Zenject injects the download controller and wires the exit button to
 * quit the application, while load and dispose only log.
 */
using CaldaNex;
using CaldaNex.Interfaces;
using CaldaNex.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class OutOfDateView : BaseView
{
    private IDownloadController _downloadController;

    public Button exitButton;
    public Button updateButton;
    public Image progressBar;

    [Inject]
    public void Construct(IDownloadController downloadController)
    {
        _downloadController = downloadController;
        
        // exitButton must be assigned before injection, since the listener is added here.
        exitButton.onClick.AddListener(ExitGame);
    }

    private void Update()
    {
    }

    protected override void OnDispose()
    {
        Debug.Log("Out of date dispose");
    }

    protected override void OnLoad(params object[] parameters)
    {
        Debug.Log("Out of date load");
    }

    private void ExitGame()
    {
        Application.Quit();
    }
}
