/*
 * Runs a fixed sequence of tutorial popups, each showing a message, a popup position and an
 * optional arrow. Start calls Show, which builds the steps from the message table and the
 * inspector arrays, then displays step 0. Each advance goes through OnClick. A left mouse release
 * anywhere triggers it while clicker is enabled; otherwise only the highlighted button's own click
 * does. OnClick undoes the current step, increments the index, and either shows the next step or
 * hides everything and calls Play. The step index and the saved parent and sibling index of a
 * highlighted object are shared between ShowStep and ClosePreviousStep.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Describes one step; arrow_value packs the arrow's anchored x and y into its first two
    /// components and a z rotation in degrees into the third.
    /// </summary>
    private class TutorialStep
    {
        public string message = string.Empty;
        /// <summary>
        /// For example, (120, -40, 90) places the arrow at anchored (120, -40), rotated 90 degrees
        /// about z.
        /// </summary>
        public Vector3 arrow_value = default(Vector3);
        public RectTransform refered_object;
        public GameObject icons_parent;
        public bool show_arrow = true;
        public Vector2 popup_position;

        public Vector2 ArrowPosition
        {
            get
            {
                return new Vector2(arrow_value.x, arrow_value.y);
            }
        }

        public Vector3 ArrowRotation
        {
            get
            {
                return new Vector3(0, 0, arrow_value.z);
            }
        }
    }

    public Text message;
    public RectTransform arrow;
    public RectTransform whale_menu;
    public RectTransform upgrages;
    public RectTransform window;
    public RectTransform popup;

    public Button clicker;

    [Header("pos: x, pos: y, rt: z")]
    public Vector3[] arrow_values;

    /// <summary>
    /// InitSteps reads only indices 0 and 1.
    /// </summary>
    public Vector2[] popup_positions;

    public GameObject[] icons;

    /// <summary>
    /// Entry i is the text of step i; InitSteps uses all 17 in order.
    /// </summary>
    string[] messages = {
        "Welcome to the Zebra Simulator, now you are officially a zebra. Enjoy!",                               //0
        "It’s easy to control your zebra. Use the left joystick to move it left/right or forward/backward.",   //1
        "Use attack button to attack enemies. ",                                                                //2
        "Use jump button to jump",                                                                              //3
        "Use speed button to run faster. This will speed up your zebra for a moment.",                          //4
        "You have health indicator, energy and hunger. Your zebra needs to eat, if your hunger indicator is getting low your health will start to decrease. ",     //5
        "Health indicator is very important, if it’s getting low your zebra feels bad, and will die if indicator will get to zero. ",                                //6
        "Energy indicator is indicates how strong your zebra now. If it gets low your zebra will be weak and slow. Rest to refill it.",                             //7
        "Mind the thirst indicator. You need to find water and drink to refill it. ",                            //8
        "For completing missions you will get gold. You can spend gold to upgrade your zebra.",                  //9
        "Hit the zebra icon to access main menu",                                                                      //10
        "Here you can check all of your parameters and your current mission.",                                  //11
        "You can also check your babies and companions here.",                                                  //12
        "To make companions you must reach 5th level. To make babies you must reach 10th level.",               //13
        "In order to make companion or baby you need to find another zebra and hit appropriate button.",        //14
        "Here you can also upgrade your zebra. Earn gold and spend it for upgrades wisely.",                     //15
        "Good luck!"                                                                                            //16
    };

    List<TutorialStep> steps;

    /// <summary>
    /// This is the index into steps; reaching steps.Count ends the tutorial.
    /// </summary>
    int step = 0;

    /// <summary>
    /// Only one slot exists, so at most one object can be lifted out of its parent at a time, and
    /// it must be restored before the next step lifts another.
    /// </summary>
    Transform previous_parent;
    int previous_sibling_index;

    /// <summary>
    /// Whether clicker was enabled when the mouse went down.
    /// </summary>
    bool clicker_pressed;

    /// <summary>
    /// This reads the inspector arrays by fixed index, so arrow_values and popup_positions must be
    /// large enough or this throws.
    /// </summary>
    void InitSteps()
    {
        steps = new List<TutorialStep>();

        // The arrow stays hidden and popup_position keeps its default, so the popup sits at
        // anchored (0, 0).
        steps.Add(new TutorialStep() { message = messages[0], show_arrow = false });
        steps.Add(new TutorialStep() { message = messages[1], arrow_value = arrow_values[1], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[2], arrow_value = arrow_values[2], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[3], arrow_value = arrow_values[3], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[4], arrow_value = arrow_values[4], popup_position = popup_positions[0] });

        steps.Add(new TutorialStep() { message = messages[5], arrow_value = arrow_values[5], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[6], arrow_value = arrow_values[6], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[7], arrow_value = arrow_values[7], popup_position = popup_positions[0] });
        steps.Add(new TutorialStep() { message = messages[8], arrow_value = arrow_values[8], popup_position = popup_positions[0] });

        steps.Add(new TutorialStep() { message = messages[9], arrow_value = arrow_values[9], popup_position = popup_positions[1] });

        // The menu object is lifted under this overlay for the step, and its own Button becomes
        // the way to advance.
        steps.Add(new TutorialStep() { message = messages[10], arrow_value = arrow_values[10], refered_object = whale_menu, popup_position = popup_positions[1] });
        // No popup_position is given, so this step also puts the popup at (0, 0).
        steps.Add(new TutorialStep() { message = messages[11], arrow_value = arrow_values[11] });
        steps.Add(new TutorialStep() { message = messages[12], arrow_value = arrow_values[12], popup_position = popup_positions[1] });

        steps.Add(new TutorialStep() { message = messages[13], show_arrow = false, popup_position = popup_positions[1] });
        steps.Add(new TutorialStep() { message = messages[14], show_arrow = false, popup_position = popup_positions[1] });

        steps.Add(new TutorialStep() { message = messages[15], arrow_value = arrow_values[15], refered_object = upgrages, popup_position = popup_positions[1] });
        steps.Add(new TutorialStep() { message = messages[16], show_arrow = false, popup_position = popup_positions[1] });           
    }

    void Start()
    {
        Show();
    }

    public void Show()
    {
        // The list is rebuilt on every call, but step is not reset here.
        InitSteps();

        gameObject.SetActive(true);
        ShowStep();
    }
	
    public void OnClick()
    {
        // This must run before step++, because it reads steps[step] to undo the step still on
        // screen.
        ClosePreviousStep();
        step++;

        // After the last step (index 16), step becomes 17 and the overlay and window close.
        if(step == steps.Count)
        {
            gameObject.SetActive(false);
            window.gameObject.SetActive(false);
            MainConroller.Instance.Play();
        }
        else
        {
            ShowStep();
        }
    }

    void Update()
    {
        // While a highlighted button owns the step, clicker is disabled, so a release elsewhere
        // does not advance; nor does the release that clicks that button, which the button's own
        // listener has already handled and which re-enabled clicker.
        if(Input.GetMouseButtonDown(0))
        {
            clicker_pressed = clicker.enabled;
        }
        if(Input.GetMouseButtonUp(0) && clicker.enabled && clicker_pressed)
        {
            OnClick();
        }
    }

    void ShowStep()
    {
        TutorialStep current_tutorial_step = steps[step];

        message.text = current_tutorial_step.message;
        popup.anchoredPosition = current_tutorial_step.popup_position;

        arrow.gameObject.SetActive(current_tutorial_step.show_arrow);
        if (current_tutorial_step.show_arrow)
        {            
            arrow.anchoredPosition = current_tutorial_step.ArrowPosition;
            // This sets the world rotation; only z is non-zero.
            arrow.eulerAngles = current_tutorial_step.ArrowRotation;
        }

        if(current_tutorial_step.icons_parent != null)
        {
            current_tutorial_step.icons_parent.SetActive(true);
        }

        if(current_tutorial_step.refered_object != null)
        {
            // Parent and sibling index are saved so ClosePreviousStep can put the object back
            // exactly where it was.
            previous_parent = current_tutorial_step.refered_object.parent;
            previous_sibling_index = current_tutorial_step.refered_object.GetSiblingIndex();
            // The default worldPositionStays keeps it at the same screen spot, and as the last
            // child of this transform it draws above earlier siblings.
            current_tutorial_step.refered_object.SetParent(transform);

            // The referenced object must carry a Button, since the result is used without a null
            // check.
            Button button = current_tutorial_step.refered_object.GetComponent<Button>();
            // Pressing the highlighted button now calls OnClick; the listener is removed again on
            // close, so it doesn't stack.
            button.onClick.AddListener(OnClick);
            clicker.enabled = false;
        }
    }

    void ClosePreviousStep()
    {
        TutorialStep current_tutorial_step = steps[step];
        if (current_tutorial_step.icons_parent != null)
        {
            current_tutorial_step.icons_parent.SetActive(false);
        }

        if (current_tutorial_step.refered_object != null)
        {
            // The parent is set first because SetSiblingIndex orders the object within its current
            // parent.
            current_tutorial_step.refered_object.SetParent(previous_parent);
            current_tutorial_step.refered_object.SetSiblingIndex(previous_sibling_index);

            Button button = current_tutorial_step.refered_object.GetComponent<Button>();
            button.onClick.RemoveListener(OnClick);
            clicker.enabled = true;
        }
    }
}
