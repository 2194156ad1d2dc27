/*
 * Drives PdfViewer over the Structured document. One test calls the mouse handlers of an inactive
 * viewer and passes if nothing throws. The other shows the viewer in a real form whose message
 * loop RunWithUser runs, while a second thread acts as the user. That thread reaches the controls
 * only through the ui delegate, which marshals each call onto the form's thread; it clicks and
 * types with xdotool and uses Until to wait for the Pdf's form events, then checks drawing,
 * hit-testing, form filling and page changes.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Privavio.PDFium;
using Xunit;

namespace Privavio.Tests
{
    public class PdfViewerTests
    {
        class MouseViewer : PdfViewer
        {
            /// <summary>
            /// Move, down and up are raised at client point 5,5, which runs the viewer's mouse
            /// handling without a window being shown.
            /// </summary>
            public void Mouse(MouseButtons button) { OnMouseMove(new MouseEventArgs(button, 1, 5, 5, 0)); OnMouseDown(new MouseEventArgs(button, 1, 5, 5, 0)); OnMouseUp(new MouseEventArgs(button, 1, 5, 5, 0)); }
        }

        [Fact]
        public void MouseOverAnInactiveViewerIsNotForwarded()
        {
            using (var pdf = new Pdf { PageNumber = 1, FormFill = true })
            using (var viewer = new MouseViewer { Pdf = pdf })
            {
                pdf.LoadDocument(PdfTests.Structured);
                // Loading with FormFill on gives the viewer a form handle, but the viewer itself
                // stays inactive, and the test passes if the mouse calls then throw nothing.
                Assert.NotEqual(IntPtr.Zero, viewer.FormHandle);
                Assert.False(viewer.Active);
                viewer.Mouse(MouseButtons.Left);
            }
        }

        /// <summary>
        /// Runs the form's message loop while a user, on another thread, works in the window.
        /// </summary>
        static void RunWithUser(Form form, Action<Func<Func<object>, object>> user)
        {
            Exception failure = null;
            // The user thread starts only once the form is shown, and anything it throws is kept.
            // The form is closed through BeginInvoke in every case so that Application.Run
            // returns, and a kept failure is then rethrown on the test thread with the original as
            // the inner exception.
            form.Shown += (s, e) => new Thread(() =>
            {
                try { user(f => form.Invoke(f)); }
                catch (Exception ex) { failure = ex; }
                finally { form.BeginInvoke((MethodInvoker)form.Close); }
            }).Start();
            Application.Run(form);
            if (failure != null)
                throw new Exception(failure.Message, failure);
        }

        static void Until(Func<bool> condition, string what)
        {
            // Polls every 20 ms for up to 10 seconds, then checks once more so the assertion
            // reflects the final state.
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(20);
            Assert.True(condition(), what + " did not happen");
        }

        [Fact]
        public void ViewerShowsFollowsAndFillsTheForm()
        {
            var pdf = new Pdf { PageNumber = 1, FormFill = true };
            var viewer = new PdfViewer { Pdf = pdf, Dock = DockStyle.Fill };
            var form = new Form { ClientSize = new Size(300, 200), StartPosition = FormStartPosition.Manual, Location = Point.Empty };
            string entered = null;
            int exits = 0, pageChanges = 0;
            pdf.FormFieldEnter += (s, e) => entered = e.Text;
            pdf.FormFieldExit += (s, e) => exits++;
            pdf.LoadDocument(PdfTests.Structured);
            form.Controls.Add(viewer);
            viewer.Active = true;
            using (pdf)
            using (form)
                RunWithUser(form, ui =>
                {
                    using (var shown = new Bitmap(300, 200))
                    {
                        int left = 0, top = 0, right = 0, bottom = 0;
                        ui(() =>
                        {
                            // Drawing the viewer and reading the box of character 4, the h of
                            // https in the page text, happen in a single call on the UI thread.
                            viewer.DrawToBitmap(shown, new Rectangle(0, 0, 300, 200));
                            viewer.GetCharacterRectangle(4, out left, out top, out right, out bottom);
                            return null;
                        });
                        Assert.Equal('h', ui(() => viewer.GetCharacter(4)));
                        Assert.True(PdfTests.Ink(shown, Rectangle.FromLTRB(left, top, right, bottom)));
                        Assert.False(PdfTests.Ink(shown, new Rectangle(220, 20, 40, 40)));
                        // Hit-testing the centre of that box with a tolerance of 2 must return
                        // index 4.
                        Assert.Equal(4, ui(() => viewer.GetCharacterIndexAtPos((left + right) / 2, (top + bottom) / 2, 2, 2)));
                    }

                    // Client point 50,45 lies inside the city field: the page is 300 by 200 and
                    // the field spans y 140 to 170 from the bottom, which is 30 to 60 from the
                    // top, and x 10 to 190.
                    var field = (Point)ui(() => viewer.PointToScreen(new Point(50, 45)));
                    Tool.Run("xdotool", string.Format("mousemove {0} {1} click 1", field.X, field.Y));
                    Until(() => entered != null, "FormFieldEnter");
                    Assert.Equal("Rome", entered);
                    Until(() => (bool)ui(() => viewer.Focused), "Focus");
                    // End and four backspaces remove Rome and Oslo is typed. Shift+Tab then moves
                    // focus back to the name field, which raises FormFieldExit for city and
                    // FormFieldEnter with Ann.
                    Tool.Run("xdotool", "key --delay 50 End BackSpace BackSpace BackSpace BackSpace O s l o shift+Tab");
                    Until(() => exits > 0, "FormFieldExit");
                    Assert.Equal("Ann", entered);
                    // Field 1 is the city field, which now holds the typed text.
                    Assert.Equal("Oslo", ui(() => viewer.GetFormField(1)));

                    ui(() =>
                    {
                        viewer.PageChange += (s, e) => pageChanges++;
                        // Changing the Pdf's page on the UI thread must raise the viewer's
                        // PageChange exactly once and bring up the second roman label.
                        pdf.PageNumber = 2;
                        return null;
                    });
                    Assert.Equal(2, ui(() => viewer.PageNumber));
                    Assert.Equal(1, pageChanges);
                    Assert.Equal("ii", ui(() => viewer.PageLabel));
                    Assert.Equal(2, ui(() => viewer.PageCount));
                    ui(() => pdf.Active = false);
                    Assert.False((bool)ui(() => viewer.Active));
                });
        }
    }
}
