/*
 * Hosts forms and user controls inside container controls and manages their placement, visibility
 * and redrawing. LoadForm, LoadControl, LoadUserControl and AddControl clear the container before
 * adding, so each call replaces what the container held. BeginControlUpdate and EndControlUpdate
 * turn window redraw off and on through WM_SETREDRAW around layout changes; AddControl, ResizeForm
 * and the recursive SuspendsChild/ResumesChild rely on them. ReLoadfrmSystems and ChildFormClosed
 * return to the shared systems window held in WinSettings, or open a new one modally when there is
 * none. Every method except the two redraw helpers logs exceptions instead of rethrowing.
 */
using System;
using System.Reflection;

using System.Windows.Forms;
using TAX.HTKK.Utilities.Core;

using System.Drawing;
using System.Xml;
using System.IO;
using System.Text;

namespace HTKK
{
    public class FormProcess
    {
        public static void LoadForm(Form objForm, Panel panelContainer)
        {
            try
            {
                // Clearing first removes whatever the panel hosted before. TopLevel must be false
                // before the form is added, because WinForms refuses to add a top-level form as a
                // child control.
                panelContainer.Controls.Clear();
                // Tells the form that it will not be a top-level form but an MDI child.
                objForm.TopLevel = false;
                // Adds the form as a control of the selected parent.
                panelContainer.Controls.Add(objForm);
                // Without a border, the embedded form fits into the panel like an ordinary
                // control.
                objForm.FormBorderStyle = FormBorderStyle.None;
                // Dock the form you are opening to fill the whole screen. This step is optional.
                objForm.Dock = DockStyle.Fill;
                // Show the form.
                panelContainer.Visible = true;
                objForm.Show();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public static void LoadControl(Control container, UserControl u)
        {
            try
            {
                container.Controls.Clear();
                // Docked to fill, the user control resizes together with its container.
                u.Dock = System.Windows.Forms.DockStyle.Fill;
                container.Controls.Add(u);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public static void LoadUserControl(Control container, string controlName, object[] parameterList)
        {
            try
            {
                container.Controls.Clear();
                // The type is looked up by name in the HTKK assembly under the HTKK namespace;
                // case is ignored, and a missing type throws. Activator picks the constructor
                // whose parameters match parameterList. Any failure leaves the container empty,
                // since it was already cleared, and is only logged.
                var assemblyInstance = Assembly.Load("HTKK");
                Type type = assemblyInstance.GetType("HTKK." + controlName, true, true);
                UserControl next = (UserControl)Activator.CreateInstance(type, parameterList);
                // Docking to the top lets the control keep its own height instead of filling the
                // container.
                next.Dock = System.Windows.Forms.DockStyle.Top;
                container.Controls.Add(next);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public static Control FindControl(Control parent, string ctlName)
        {
            try
            {
                // Depth-first search. Each child's name is compared with ordinal, case-sensitive
                // Equals before that child's descendants are searched, so the first match in that
                // order wins. Null means no control matched.
                foreach (Control c in parent.Controls)
                {
                    if (c.Name.Equals(ctlName))
                        return c;
                    Control found = FindControl(c, ctlName);
                    if (found != null)
                        return found;
                }
                return null;
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
                return null;
            }
        }

        public static void SetReadOnlyControlTexBox(bool value, Control parent)
        {
            try
            {
                foreach (Control mCtrl in parent.Controls)
                {
                    // Only direct children are visited. Any child whose name contains 'txt'
                    // anywhere must be a TextBox; otherwise the cast gives null, the assignment
                    // throws, and the remaining children are skipped after the error is logged.
                    if (mCtrl.Name.IndexOf("txt") != -1)
                    {
                        TextBox obj = mCtrl as TextBox;
                        obj.ReadOnly = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void SetValueControlTexBox(string value, Control parent)
        {
            try
            {
                foreach (Control mCtrl in parent.Controls)
                {
                    // Uses the same selection rule as SetReadOnlyControlTexBox, and every matched
                    // box receives the same text.
                    if (mCtrl.Name.IndexOf("txt") != -1)
                    {
                        TextBox obj = mCtrl as TextBox;
                        obj.Text = value;
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void ReLoadfrmSystems()
        {
            try
            {
                // The WinSettings windows are shared application-wide; the window in myWinToKhai
                // is only hidden, not closed.
                if (WinSettings.myWinToKhai != null)
                    WinSettings.myWinToKhai.Visible = false;
                if (WinSettings.myHTKKSystems != null)
                {
                    // Reloads the header details for the current mst into the shared
                    // HTKKHeaderInfo before those values are shown in the status bar.
                    TAX.HTKK.Utilities.Implement.HTKKFactory.GetInstanceHTKKHeader().SetPropertyHeader(ref WinSettings.HTKKHeaderInfo, WinSettings.HTKKHeaderInfo.mst);

                    // Ampersands are doubled because WinForms otherwise treats '&' as a mnemonic
                    // marker and does not display it.
                    WinSettings.myHTKKSystems.toolStripStatusMST.Text = WinSettings.HTKKHeaderInfo.mst + " : " + WinSettings.HTKKHeaderInfo.tenNNT.Replace("&", "&&");
                    if (WinSettings.myHTKKSystems.formName == "frmTraCuuToKhai")
                    {
                        WinSettings.myHTKKSystems.Visible = true;
                    }
                    else
                    {
                        // The period panel is not only hidden but also shrunk to 1x1 and moved to
                        // the window's bottom-right corner, the same way ChildFormClosed parks a
                        // container.
                        WinSettings.myHTKKSystems.panelMenu.Visible = true;
                        WinSettings.myHTKKSystems.panelPeriod.Size = new Size(1, 1);
                        WinSettings.myHTKKSystems.panelPeriod.Location = new Point(WinSettings.myHTKKSystems.Width, WinSettings.myHTKKSystems.Height);
                        WinSettings.myHTKKSystems.panelPeriod.BorderStyle = BorderStyle.FixedSingle;
                        WinSettings.myHTKKSystems.panelPeriod.Visible = false;
                        WinSettings.myHTKKSystems.Show();
                    }
                    return;
                }
                // Reached only when no systems window exists yet; ShowDialog blocks until the new
                // window closes.
                frmHTKKSystems objForm = new frmHTKKSystems();
                objForm.ShowDialog();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void AddControl(Form form, Control control)
        {
            try
            {
                // Redraw is suspended while the container is cleared, resized and centred, so the
                // intermediate layouts are not painted. ResizeForm's own EndControlUpdate turns
                // redraw back on before the final call here.
                BeginControlUpdate(control);
                control.Controls.Clear();
                control.Visible = true;
                form.TopLevel = false;
                control.Controls.AddRange(new Control[] { form });
                form.Show();
                // The container takes the form's size before the form is docked, so the form keeps
                // its designed size and ResizeForm then centres the container.
                control.Width = form.Width;
                control.Height = form.Height;
                form.Dock = DockStyle.Fill;

                if (control is System.Windows.Forms.Panel)
                    ((System.Windows.Forms.Panel)control).BorderStyle = BorderStyle.FixedSingle;
                ResizeForm(control);
                EndControlUpdate(control);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
        public static void ChildFormClosed(Form form, Control control)
        {
            try
            {
                // With a form, the container is parked: shrunk to 1x1, moved to its parent's far
                // corner (or to the origin if it has no parent), hidden, and then the form is
                // shown again. Without a form, a new systems window opens modally.
                if (form != null)
                {
                    control.Size = new Size(1, 1);
                    if (control.Parent != null)
                        control.Location = new Point(control.Parent.Width, control.Parent.Height);
                    else
                        control.Location = new Point(0, 0);
                    control.Visible = false;
                    form.Show();
                    return;
                }
                frmHTKKSystems objForm = new frmHTKKSystems();
                objForm.ShowDialog();
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void ResizeForm(Control control)
        {
            try
            {
                BeginControlUpdate(control);
                // Centres the control in its parent; for example, a 600x400 control in an 800x600
                // parent lands at (100, 100). A control larger than its parent gets negative
                // offsets. The control must have a parent.
                int x = (control.Parent.Width - control.Width) / 2;
                int y = (control.Parent.Height - control.Height) / 2;
                control.Location = new Point(x, y);
                EndControlUpdate(control);
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void BeginControlUpdate(Control control)
        {
            // WM_SETREDRAW with wParam 0, passed to the default window procedure, stops the window
            // from repainting until EndControlUpdate runs. Reading Handle creates the window
            // handle if it does not exist yet. There is no exception handling here, so failures
            // reach the caller.
            Message msgSuspendUpdate = Message.Create(control.Handle, NativeMethod.WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);
        }


        public static void EndControlUpdate(Control control)
        {
            // Create a C "true" boolean as an IntPtr
            IntPtr wparam = new IntPtr(1);
            // wParam 1 re-enables drawing. Invalidate and Refresh then repaint at once, because
            // changes made while redraw was off were never drawn.
            Message msgResumeUpdate = Message.Create(control.Handle, NativeMethod.WM_SETREDRAW, wparam, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgResumeUpdate);
            control.Invalidate();
            control.Refresh();
        }

        public static void SuspendsChild(Control pCtl)
        {
            try
            {
                // And continue going down recursivly
                foreach (Control c in pCtl.Controls)
                {
                    // Descendants are suspended before their parent (post-order). pCtl itself is
                    // left alone; only the controls beneath it are suspended.
                    if (c.HasChildren)
                        SuspendsChild(c);
                    BeginControlUpdate(c);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void ResumesChild(Control pCtl)
        {
            try
            {
                // And continue going down recursivly
                foreach (Control c in pCtl.Controls)
                {
                    // Mirrors SuspendsChild, resuming each descendant in the same order so every
                    // suspended window gets its redraw turned back on.
                    if (c.HasChildren)
                        ResumesChild(c);
                    EndControlUpdate(c);
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }

        public static void SetConfigForProgcessBar(System.Windows.Forms.Control control)
        {
            try
            {
                // Config.xml is resolved against the process's current directory; if the file does
                // not exist, nothing happens.
                if (System.IO.File.Exists("Config.xml"))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while the
                    // document loads.
                    doc.XmlResolver = null;

                    doc.LoadXml(HTKKFile.LoadFile("Config.xml"));
                    XmlNode cfgKhoiTao = doc.SelectNodes("/Root/SizeAPP")[0];
                    // A missing SizeAPP element is created under Root. If Root is also missing,
                    // nothing is added, the query below finds nothing, and the file is left
                    // unchanged.
                    if (cfgKhoiTao == null)
                    {
                        XmlNode elNode = doc.CreateNode(XmlNodeType.Element, "SizeAPP", null);
                        XmlNode root = doc.SelectNodes("/Root")[0];
                        if (root != null) root.AppendChild(elNode);
                    }

                    cfgKhoiTao = doc.SelectNodes("/Root/SizeAPP")[0];
                    if (cfgKhoiTao != null)
                    {
                        string strwidth = control.Width.ToString();
                        string strheight = control.Height.ToString();

                        // Stored as X~Y~Width~Height; for example, a control at (10, 20) sized
                        // 800x600 gives '10~20~800~600'.
                        cfgKhoiTao.InnerText = control.Location.X + "~" + control.Location.Y + "~" + strwidth + "~" + strheight;
                        // Overwrites Config.xml in place with indented UTF-8 output.
                        using (XmlTextWriter xtw = new XmlTextWriter("Config.xml", Encoding.UTF8))
                        {
                            xtw.Formatting = System.Xml.Formatting.Indented;
                            doc.Save(xtw);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HTKKFile.Log(MethodBase.GetCurrentMethod().Name, ex);
            }
        }
    }
}
