/*
 * A user control that lays out a scene name text box beside a state item and a close button. On
 * each resize it gives the text box the width the other two leave. On Tab it moves focus to the
 * next focusable child of its panel and records in KeepFocus whether that move happened. In design
 * mode neither handler is attached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CTEdit.Controls
{
    /// <summary>
    /// Interaction logic for SceneNameControl.xaml
    /// </summary>
    public partial class SceneNameControl : UserControl
    {
        public SceneNameControl()
        {
            InitializeComponent();

            if (Core.UiUtils.IsInDesignMode()) return;

            this.SizeChanged += SceneNameControl_SizeChanged;
            this.KeyDown += new KeyEventHandler(SceneNameControl_KeyDown);
        }

        void SceneNameControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Tab)
                return;

            for (int i = 0; i < sceneNamePannel.Children.Count; i++)
            {
                if (sceneNamePannel.Children[i].IsFocused)
                {
                    // KeepFocus is set to true only after focus actually moves; it becomes false
                    // when the focused child is the last one or its neighbour is not focusable,
                    // and stays unchanged when no child has focus.
                    if (i + 1 < sceneNamePannel.Children.Count)
                    {
                        if (sceneNamePannel.Children[i + 1].Focusable)
                        {
                            sceneNamePannel.Children[i + 1].Focus();
                            KeepFocus = true;
                            return;
                        }
                        else
                        {
                            KeepFocus = false;
                        }
                    }
                    else
                    {
                        KeepFocus = false;
                    }
                }
            }
        }

        public bool KeepFocus { get; set; }

        void SceneNameControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Example: a new width of 300 with a state item of 40 and a button of 20 leaves 240
            // for the text box; Math.Max keeps the result at 0 when the control is narrower than
            // both.
            sceneName.Width = Math.Max(0, e.NewSize.Width - sceneStateItem.Width - CloseSceneButton.Width);
        }

        public StateItemControl sceneStateItem
        {
            get { return sceneState; }
        }

        public TextBox SceneName
        {
            get { return sceneName; }
            set { sceneName = value; }
        }

        public Button CloseSceneButton
        {
            get { return closeSceneButton; }
        }
    }
}
