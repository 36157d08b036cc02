/*
 * Sends one button-click report to both analytics and the log when its object is clicked. The
 * report carries a configured id, the state of the nearest parent BaseView and, for the Dynamic
 * type only, an extra context string. Injection resolves the services and the view state once,
 * before any click.
 */
using CaldaNex.Interfaces;
using CaldaNex.View;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace CaldaNex.UI
{
    public class ButtonClickReporter : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Static sends no context; Dynamic also sends the configured context string.
        /// </summary>
        public enum Type
        {
            Dynamic,
            Static
        }

        [SerializeField]
        private string _id;
        [SerializeField]
        private Type _type = Type.Static;
        /// <summary>
        /// The inspector hides this field when the type is Static, because only Dynamic reports
        /// read it.
        /// </summary>
        [SerializeField]
        [HideIf(nameof(_type), Type.Static)]
        private string _context;

        private IAnalyticsController _analyticsController;
        private ILogController _logController;

        private States _view;

        [Inject]
        private void Construct(
            IAnalyticsController analyticsController,
            ILogController logController)
        {
            _analyticsController = analyticsController;
            _logController = logController;

            // The view state is read only once, at injection; a later change of the parent view's
            // state does not reach the reports. With no parent BaseView, States.None is sent.
            BaseView parentView = GetComponentInParent<BaseView>();
            _view = parentView == null ? States.None : parentView.State;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Both reports get the same arguments, with a null context for Static buttons.
            _analyticsController.ReportButtonClick(_id, _view, _type == Type.Dynamic ? _context : null);
            _logController.ReportButtonClick(_id, _view, _type == Type.Dynamic ? _context : null);
        }
    }
}
