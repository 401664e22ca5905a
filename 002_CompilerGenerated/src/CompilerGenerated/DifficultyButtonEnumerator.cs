/*
 * Runs the click handling for a difficulty button. If the pointer is inside the button and it was
 * clicked, the routine stores the button's level in Difficulty.level and waits 0.15 seconds. It
 * then shows a loading message, turns off the GUI elements beneath the button's grandparent, loads
 * scene 1 and hides the cursor. Each MoveNext call resumes from _state, so the two cases always
 * run in that order.
 */
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections;

namespace CompilerGenerated
{
    [System.Serializable]
    class DifficultyButtonEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
    {
        internal object renderers;
        internal object renderer;
        internal IEnumerator renderEnumerator;
        internal DifficultyButton button;

        public DifficultyButtonEnumerator(DifficultyButton self_)
        {
            button = self_;
        }

        public override bool MoveNext()
        {
            switch (_state)
            {
                case 0:
                    // If either inside or click is false, the routine moves to a state no case
                    // handles and returns false, so it ends without changing the level.
                    if (!button.inside || !button.click)
                    {
                        Yield(2, null);
                        return false;
                    }
                    Difficulty.level = button.level;
                    return Yield(1, new WaitForSeconds(0.15f));
                case 1:
                    GameObject.Find("loading").guiText.text = "loading...";
                    // The search starts at the grandparent, so every GUI element under it is
                    // disabled, this button included.
                    renderers = button.transform.parent.parent.GetComponentsInChildren(typeof (GUIElement));
                    renderEnumerator = UnityRuntimeServices.GetEnumerator(renderers);
                    while (renderEnumerator.MoveNext())
                    {
                        renderer = renderEnumerator.Current;
                        RuntimeServices.SetProperty(renderer, "enabled", false);
                        UnityRuntimeServices.Update(renderEnumerator, renderer);
                    }
                    // Scene 1 is loaded by its build index.
                    Application.LoadLevel(1);
                    Screen.showCursor = false;
                    Yield(2, null);
                    return false;
            }
            return false;
        }
    }
}
