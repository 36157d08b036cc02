using System.Collections.Generic;
using UnityEngine;

namespace CaldaNex
{
    /// <summary>
    /// CanSee determines if an object is visible or not.
    /// We use these GameObjects to restrict our movement on the x axis.
    /// attach this script to the same GameObject as a class that has some form of visual component!
    /// </summary>
    public class CanSee : MonoBehaviour
    {   
        /// <summary>
        /// Cached once in Start, so a Renderer must already be on the object by then or Update
        /// throws.
        /// </summary>
        private Renderer r;              //an internal reference to the visual aspect of the GameObject
        public bool canSee;             
       
        void Start()
        {
            r = GetComponent<Renderer>();
        }

        // Update is called once per frame
        void Update()
        {
            // isVisible is true if any camera renders the object, the scene view included, not
            // just the main camera.
            if (r.isVisible)
            {
                canSee = true;
                return;
            }
            canSee = false;
        }
    }
    
    /// <summary>
    /// Theres not really a use for this class besides making things less verbose.
    /// We need a nice way of carrying the GameObject and the distance from the main camera around together.
    /// </summary>
    public class ParallaxLayer : MonoBehaviour
    {   
        //the GameObject that has the ParallaxLayer component attached to it.
        private GameObject _model;

        void Start()
        {
            _model = gameObject;
        }

        public GameObject Model => _model;

        /// <summary>
        /// Returns the Z value of the model space that is occupied by the camera.
        /// This allows us to use this as a key to ensure that objects at different Z values move the correct amount. 
        /// </summary>
        /// <returns>float</returns>
        public float GetDistanceFromCamera()
        {
            // Positive while the layer sits in front of a camera placed at a lower z. The parallax
            // step divides by this value, so a layer at the camera's z gives a division by zero.
            return Camera.main.transform.position.z - _model.transform.position.z;
        }
    }

    /// <summary>
    /// Use this class to input as many layers as you want in order to create a groovy time.
    /// Just attach the ParallaxLayer script to any gameObject (3d or 2d) and add them to the public List of ParallaxLayer.
    /// </summary>
    public class ParallaxManager : MonoBehaviour
    {   
        //we use this list of ParallaxLayers to keep track of the things we want to move.
        public List<ParallaxLayer> parallaxLayers = new List<ParallaxLayer>();
        
        /// <summary>
        /// Larger values slow every layer equally.
        /// </summary>
        private const float SPEED = 15f;

        //public references to the ground planes that we want to check if they can be seen or not
        public GameObject leftBlocker;
        public GameObject rightBlocker;

        //Private variables - hidden refrences (no touchy)
        private CanSee _leftSee;                            
        private CanSee _rightSee;

        /// <summary>
        /// Reset on mouse-up so the first frame of a new drag moves nothing.
        /// </summary>
        private bool _isFirstTouch = true;                  //this allows us to skip until we get the first Mouse0 input.
        private Vector3 _lastMousePos;                            //keep track of the last frame's mouse input
        private Vector3 _currentMousePos;                         //keep track of the current frame's mouse input


        void Start()
        {
            // Both blockers must carry a CanSee component or the edge checks throw in Update.
            _leftSee = leftBlocker.GetComponent<CanSee>();
            _rightSee = rightBlocker.GetComponent<CanSee>();
        }
        
        void Update()
        {   
            if (Input.GetMouseButton(0))
            {
                // Sets last and current to the same point, so the first frame's difference is
                // zero.
                if (_isFirstTouch) //on our first press we want to skip any movement.
                {
                    _lastMousePos = Input.mousePosition;
                    _currentMousePos = Input.mousePosition;
                    _isFirstTouch = false;
                }
                else //after our first press we start keeping track of our mouse inputs between the previous frame and the current frame.
                {
                    _currentMousePos = Input.mousePosition;
                }
                
                //difference is a helper inline variable
                float difference = _lastMousePos.x - _currentMousePos.x;

                //if our "camera" can see one of the planes at the edge, we'll move the direction we're mouse dragging ONLY if we are mouse dragging in the direction of the plane.
                //we do NOT want to stop movement in any direction that we are not going to go into a plane. This makes for smoother movement.
                if (_leftSee.canSee && difference < 0)
                {
                    // Movement stops only when dragging toward a visible edge. Dragging away from
                    // it still moves the layers.
                    return;
                }

                if(_rightSee.canSee && difference > 0)
                {
                    return;
                }

                //loop through our parallax layers and move them in the direction of the mouse drag.
                //we divide the speed by the distance from the camera in order to make objects that are further from the camera move slower than objects that are closer to the camera.
                for (int i = 0; i < parallaxLayers.Count; i++)
                {
                    // Example: a 30 pixel drag on a layer 10 units away moves it 30/(15*10) = 0.2
                    // units.
                    parallaxLayers[i].Model.transform.position = parallaxLayers[i].Model.transform.position + new Vector3(difference / (SPEED * parallaxLayers[i].GetDistanceFromCamera()), 0f, 0f);
                }

                //update the mouse position so that we're on the next frame.
                _lastMousePos = _currentMousePos;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // GetMouseButtonUp fires on the frame GetMouseButton is already false, so this
                // branch is reached.
                _isFirstTouch = true;
            }
        }
    }
}
