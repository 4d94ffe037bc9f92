// The commands a user gives the running game: tap, type, wait, back, pause, resume, screen, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Each command that changes the game is followed by Moment seconds of game time through
    /// PlayerLoop.Run. The wait, screen and quit commands return earlier, as do failed tap and type
    /// commands and unknown commands.
    /// </summary>
    public static class Commands
    {
        /// <summary>Game time that passes after each command, so that transitions end.</summary>
        public const float Moment = 1f;

        /// <summary>
        /// Runs one command line; false once the game quits.
        /// </summary>
        public static bool Run(string line)
        {
            // The line is split into at most three parts, so the argument keeps its inner spaces.
            // For example, "type ProfilesView.InputField Ann Lee" gives the target
            // "ProfilesView.InputField" and the text "Ann Lee". A blank line gives an empty first
            // part, which falls to the usage message.
            var parts = line.Trim().Split(new[] { ' ' }, 3);
            var argument = parts.Length > 2 ? parts[2] : null;
            switch (parts[0])
            {
                case "tap":
                case "type":
                    // A missing target part, an unknown object or handler, a bad argument or a
                    // failing button lookup is reported here. In that case the command ends
                    // without the Moment of game time. A TargetInvocationException passes this
                    // filter and is not caught here.
                    try
                    {
                        if (parts[0] == "tap")
                        {
                            Tap(parts[1], argument);
                        }
                        else
                        {
                            // A type command without text sets the field to an empty string.
                            Type(parts[1], argument ?? string.Empty);
                        }
                    }
                    catch (Exception e) when (!(e is TargetInvocationException))
                    {
                        Console.WriteLine("Unknown object, handler or argument in \"" + line.Trim() + "\": " + e.Message);
                        return true;
                    }

                    break;
                case "wait":
                    // Only the given number of seconds passes, with no extra Moment. The invariant
                    // culture makes "0.5" parse with a dot on any locale.
                    PlayerLoop.Run(float.Parse(parts[1], CultureInfo.InvariantCulture));
                    return true;
                case "back":
                    // Going back is sent as an Escape key press, which the game handles like the
                    // device's back key.
                    Input.PressKey(KeyCode.Escape);
                    break;
                case "pause":
                    PlayerLoop.Pause(true);
                    break;
                case "resume":
                    PlayerLoop.Pause(false);
                    break;
                case "screen":
                    // Screen only prints the scene, so no game time passes.
                    Screen();
                    return true;
                case "quit":
                    PlayerLoop.Quit();
                    // False ends the reading loop in Program.Main.
                    return false;
                default:
                    Console.WriteLine("Commands: tap Object.Method [argument], type Object.Field text, wait SECONDS, back, pause, resume, screen, quit");
                    return true;
            }

            // This gives animations and view transitions started by the command a Moment to run
            // before the next line is read.
            PlayerLoop.Run(Moment);
            return true;
        }

        public static GameObject Find(string name)
        {
            // The first object with exactly that name wins. Several objects can share a name, such
            // as the "Icon" placeholders under each OtherGameItem, and for them only the first one
            // found is used.
            return PlayerLoop.FindObjectsOfType<Transform>().Select(a => a.gameObject).FirstOrDefault(a => a.name == name)
                ?? throw new ArgumentException("No scene object named " + name);
        }

        /// <summary>
        /// The component of the scene object named before the last '.' of "Object.Member" whose
        /// type has that member.
        /// </summary>
        private static MonoBehaviour Resolve(string target, Func<Type, bool> hasMember)
        {
            // The object name is everything before the last dot, so "A.B.C" looks up object "A.B"
            // and member "C". Without a dot, Substring gets -1 and throws, and Run reports the
            // error. The first component on the object whose type has the member handles it.
            return Find(target.Substring(0, target.LastIndexOf('.'))).GetComponents<MonoBehaviour>().FirstOrDefault(a => hasMember(a.GetType()))
                ?? throw new ArgumentException("No handler " + target);
        }

        private static string Member(string target)
        {
            // With no dot, LastIndexOf gives -1 and the whole target becomes the member name.
            return target.Substring(target.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// A click on a button wired to that handler, with its argument: a number, a text or the
        /// name of a scene object. Only a shown view, popup or part of the canvas takes it, and
        /// not while the handler's button is hidden or off; the button's own listeners and the
        /// click sound come first.
        /// </summary>
        private static void Tap(string target, string argument)
        {
            // GetMethod by name finds only public methods and throws for overloaded names. Run
            // reports either case as an unknown handler.
            var component = Resolve(target, a => a.GetMethod(Member(target)) != null);
            var method = component.GetType().GetMethod(Member(target));
            // Every parameter is parsed from the same single argument, and a handler without
            // parameters ignores it. A missing argument for a value-type parameter makes
            // Convert.ChangeType throw, and Run reports it.
            var args = method.GetParameters().Select(a => Parse(a.ParameterType, argument)).ToArray();
            // The entry in Scenes.Buttons is called at tap time with the raw argument. For
            // example, "tap QuestionView.SelectAnswer 2" checks questionView.Buttons[2]. Handlers
            // without an entry are checked only through their component.
            var button = Scenes.Buttons.TryGetValue(component.GetType().Name + "." + method.Name, out var buttonOf) ? buttonOf(argument) : null;
            var refusal = Refusal(component, button);
            if (refusal != null)
            {
                Console.WriteLine("Tap refused: " + target + refusal);
                return;
            }

            button?.GetComponent<Button>()?.onClick.Invoke();
            Scenes.Get<AudioManager>().PlayButtonClick();
            try
            {
                // An exception inside the handler is logged with its inner cause and does not stop
                // the command, so Run still lets the Moment pass.
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// Why a user can't click there, or null.
        /// </summary>
        private static string Refusal(MonoBehaviour component, GameObject button)
        {
            // Components outside Scenes.Canvas, such as the managers, can't be tapped.
            if (!IsOnCanvas(component.transform))
            {
                return " is no button";
            }

            // A view counts as shown by its IsActive flag. A RateGamePopup counts by its Content
            // object, and any other component by its own object being active in the hierarchy.
            if (component is ViewBase view ? !view.IsActive : !((component as RateGamePopup)?.Content ?? component.gameObject).activeInHierarchy)
            {
                return " is not on screen";
            }

            if (button != null && !button.activeInHierarchy)
            {
                return ": " + button.name + " is hidden";
            }

            // A button object without a Selectable, such as the StarRating part, is never refused
            // as off.
            return button?.GetComponent<Selectable>()?.interactable == false ? ": " + button.name + " is off" : null;
        }

        private static bool IsOnCanvas(Transform transform)
        {
            // This walks up the parents and is true for the canvas itself.
            return transform != null && (transform == Scenes.Canvas || IsOnCanvas(transform.parent));
        }

        private static object Parse(Type type, string text)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                // A component parameter takes the name of a scene object and receives that
                // object's first component of the parameter's type. First throws when there is
                // none, and Run reports it.
                return Find(text).GetComponents<Component>().First(type.IsInstanceOfType);
            }

            // Other values use the invariant culture, so "2" becomes the int 2 that SelectAnswer
            // takes.
            return type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Typing into an input field: it takes the focus, the text changes, the edit ends.
        /// </summary>
        private static void Type(string target, string text)
        {
            var component = Resolve(target, a => a.GetField(Member(target)) != null);
            // The named field must hold an InputField, and a failed cast is reported by Run.
            var inputField = (InputField)component.GetType().GetField(Member(target)).GetValue(component);
            if (!inputField.gameObject.activeInHierarchy)
            {
                Console.WriteLine(target + " is not on screen");
                return;
            }

            inputField.ActivateInputField();
            // One loop step passes between focusing the field and setting its text.
            PlayerLoop.Step();
            inputField.text = text;
            inputField.DeactivateInputField();
        }

        /// <summary>
        /// The shown view's texts, images, active parts and buttons, and any open popup.
        /// </summary>
        public static void Screen()
        {
            // Only views whose IsActive is true are listed, and each is followed by its tap
            // targets. Those are the public void methods declared on the view's own type, without
            // property accessors, Update, Start and StartQuestion. They are shown with their
            // parameter types, such as "SelectAnswer <Int32>".
            foreach (var view in PlayerLoop.FindObjectsOfType<ViewBase>().Where(a => a.IsActive))
            {
                Console.WriteLine("[" + view.name + "]");
                Print(view.Content);
                var buttons = view.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                    .Where(a => a.ReturnType == typeof(void) && !a.IsSpecialName && a.Name != "Update" && a.Name != "Start" && a.Name != "StartQuestion")
                    .Select(a => a.Name + string.Concat(a.GetParameters().Select(p => " <" + p.ParameterType.Name + ">")));
                Console.WriteLine("  buttons: " + string.Join(", ", buttons));
            }

            // The popups are looked up by object name. RateGamePopup counts as open by its Content
            // object, and the other two by their own object.
            foreach (var popup in new[] { "RateGamePopup", "ConfirmationPopup", "NotificationPopup" }.Select(Find))
            {
                var content = popup.GetComponent<RateGamePopup>()?.Content ?? popup;
                if (content.activeInHierarchy)
                {
                    Console.WriteLine("[" + popup.name + "]");
                    Print(popup);
                }
            }
        }

        private static void Print(GameObject content)
        {
            // Inactive parts are left out. Skip(1) drops the content object itself, which
            // GetComponentsInChildren returns first.
            foreach (var transform in content.GetComponentsInChildren<Transform>(false).Skip(1))
            {
                var gameObject = transform.gameObject;
                var text = gameObject.GetComponent<Text>();
                var image = gameObject.GetComponent<Image>();
                var button = gameObject.GetComponent<Selectable>();
                // Each object prints as its first matching kind in this order. An object with both
                // a Text and an Image, for instance, shows only its text.
                if (gameObject.GetComponent<InputField>() is InputField inputField)
                {
                    Console.WriteLine("  " + gameObject.name + ": input \"" + inputField.text + "\"");
                }
                else if (gameObject.GetComponent<Slider>() is Slider slider)
                {
                    Console.WriteLine("  " + gameObject.name + ": slider " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
                }
                else if (text != null)
                {
                    // Line breaks become " | ", so each part stays on one output line.
                    Console.WriteLine("  " + gameObject.name + ": " + text.text.Replace("\n", " | "));
                }
                else if (image != null && image.sprite != null)
                {
                    Console.WriteLine("  " + gameObject.name + ": image " + image.sprite.name);
                }
                else if (button != null)
                {
                    Console.WriteLine("  " + gameObject.name + ": " + (button.interactable ? "button" : "button, off"));
                }
                else if (gameObject.GetComponents<Component>().Length == 1 && transform.childCount == 0)
                {
                    Console.WriteLine("  " + gameObject.name + ": shown");
                }
            }
        }
    }
}
