/*
 * Exercises the EventsInCS form through its own buttons and private fields. Each test gets a new
 * shown form, clicks the step buttons in order, since each step builds on the last, and reads the
 * results by reflection. Mouse input is raised by calling the protected handlers directly. Modal
 * dialogs are answered by a timer whose ticks run inside the dialog's message loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EventsInCS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a fresh form, which
    /// Dispose closes.
    /// </summary>
    public class EventsInCSTests : IDisposable
    {
        private readonly frmTest form = new frmTest();

        public EventsInCSTests()
        {
            form.Show();
            // Lets the shown form handle its pending messages before a test acts on it.
            Application.DoEvents();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        private T Field<T>(object target, string name)
        {
            // A missing field makes GetField return null, and the call then throws.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private void Go(params string[] buttons)
        {
            foreach (string button in buttons)
                Field<Button>(form, button).PerformClick();
        }

        private SpecialPanel Panel(int i)
        {
            // Panels are indexed in the order they were added to panMain.
            return (SpecialPanel)Field<SpecialPanel>(form, "panMain").Controls[i];
        }

        private static void Raise(Control control, string handler, MouseButtons button, int x, int y)
        {
            // Calls the protected handler directly with one click at (x, y) and no wheel delta,
            // bypassing real input.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
        }

        // Runs action while a modal window is open, answering each other window with answer.
        private static void WithDialogs(Action action, Action<Form> answer)
        {
            // This is the Forms timer, so its ticks run on the UI thread inside the loop of the
            // open modal window while action is still blocked.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                // The list is copied first because answering closes windows and would change
                // OpenForms during the loop.
                foreach (Form open in new ArrayList(Application.OpenForms))
                    if (open.Modal)
                        answer(open);
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
        }

        [Fact]
        public void CreatePanelsMakesThreeWhitePanelsInTheGreyMainPanel()
        {
            Go("GoPanels");

            SpecialPanel panMain = Field<SpecialPanel>(form, "panMain");
            Assert.Equal(3, panMain.Controls.Count);
            Assert.Equal(Color.Gray, panMain.BackColor);
            for (int i = 0; i < 3; i++)
                Assert.Equal(Color.White, Panel(i).BackColor);
            // The panel step disables its button after it runs.
            Assert.False(Field<Button>(form, "GoPanels").Enabled);
        }

        [Fact]
        public void CreateLabelsPutsThreeLabelsInEachPanel()
        {
            Go("GoPanels", "GoLabels");

            for (int i = 0; i < 3; i++)
            {
                Assert.Equal(3, Panel(i).Controls.Count);
                Assert.All(Panel(i).Controls.Cast<Control>(), c => Assert.IsType<SpecialLabel>(c));
            }
            // Names count from 1: the third label of the second panel.
            Assert.Equal("SpecialPanel_2_Special_Label_3", Panel(1).Controls[2].Text);
        }

        [Fact]
        public void StandardHandlersDragAndRenameLabels()
        {
            Go("GoPanels", "GoLabels", "GoStdEvents");
            SpecialLabel label = (SpecialLabel)Panel(0).Controls[0];
            Point start = label.Location;

            Raise(label, "OnMouseDown", MouseButtons.Left, 10, 5);
            Raise(label, "OnMouseUp", MouseButtons.Left, 25, 2);
            // Down at (10,5) and up at (25,2) move the label by the difference, +15 and -3.
            Assert.Equal(new Point(start.X + 15, start.Y - 3), label.Location);

            List<string> captions = new List<string>();
            // A right click opens a modal caption dialog; the answer fills txtInput and presses
            // the given button.
            Action<string, string> rename = (text, button) => WithDialogs(() => Raise(label, "OnMouseDown", MouseButtons.Right, 1, 1), dialog =>
            {
                captions.Add(dialog.Text);
                Field<TextBox>(dialog, "txtInput").Text = text;
                Field<Button>(dialog, button).PerformClick();
            });
            rename("Renamed", "btnOk");
            Assert.Equal("Renamed", label.Text);
            rename("Ignored", "btnCancel");
            Assert.Equal("Renamed", label.Text);
            Assert.Equal(new[] { "Enter a new caption", "Enter a new caption" }, captions);
        }

        [Fact]
        public void CustomHandlersColourAndLogALabelChangeAndSaveReportsEachChange()
        {
            Go("GoPanels", "GoLabels", "GoStdEvents");
            Assert.True(Field<Button>(form, "btnSave").Enabled);
            // Emptying the list leaves only the changes caused by the caption change below.
            Field<ArrayList>(form, "listOfChanges").Clear();
            Go("GoCustomEvents");
            SpecialLabel label = (SpecialLabel)Panel(1).Controls[0];

            label.Caption = "Changed";

            SpecialPanel panMain = Field<SpecialPanel>(form, "panMain");
            Assert.Equal(Color.Red, Panel(1).BackColor);
            Assert.Equal(Color.White, Panel(0).BackColor);
            Assert.Equal(Color.Yellow, panMain.BackColor);
            ArrayList changes = Field<ArrayList>(form, "listOfChanges");
            // the label, its panel through step 4 and panMain through the designer's handler
            Assert.Equal(3, changes.Count);
            Assert.Contains(changes.Cast<SaveObject>(), change => change.ChangedObject == label && (string)change.LabelArgs.NewValue == "Changed");

            List<string> messages = new List<string>();
            // Each recorded change is shown in a message box, whose text is read from its private
            // field before it is confirmed with OK.
            WithDialogs(() => Go("btnSave"), box =>
            {
                messages.Add(box.Text + ": " + box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                box.DialogResult = DialogResult.OK;
            });

            Assert.Equal(3, messages.Count);
            Assert.Contains("Save changes: Object Changed: SpecialPanel_2_Special_Label_1\nProperty Changed: E_CAPTION\nNew Value: Changed", messages);
            Assert.Empty(changes);
            // Saving empties the list, puts the colours back and disables Save again.
            Assert.Equal(Color.White, Panel(1).BackColor);
            Assert.Equal(Color.Gray, panMain.BackColor);
            Assert.False(Field<Button>(form, "btnSave").Enabled);
        }
    }
}
