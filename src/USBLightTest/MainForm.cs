/*
 * Builds one button per public field of ClassUSBlight and sends that field's bytes to the port
 * picked after Find. One ClassUSBlight is kept for the form's life, and each send first sets its
 * CommPort from the combo.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LibUSBlight;

namespace USBLightTest
{
    /// <summary>
    /// Finds USB lights and sends each of ClassUSBlight's command tables, one button each, to the
    /// chosen port, showing the reply in hex.
    /// </summary>
    class MainForm : Form
    {
        internal Button btnFind = new Button();
        internal ComboBox cmbPort = new ComboBox();
        internal Label lblStatus = new Label();
        internal FlowLayoutPanel pnlCommands = new FlowLayoutPanel();

        private ClassUSBlight light = new ClassUSBlight();

        public MainForm()
        {
            this.Text = "USBLightTest";
            this.ClientSize = new Size(610, 230);

            btnFind.Text = "Find";
            btnFind.Location = new Point(10, 10);
            btnFind.Click += OnFind;
            cmbPort.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbPort.SetBounds(100, 10, 160, 25);
            lblStatus.SetBounds(270, 14, 280, 20);
            pnlCommands.SetBounds(10, 45, 590, 180);

            foreach (FieldInfo table in typeof(ClassUSBlight).GetFields())
            {
                Button button = new Button();
                // Name matches the field name, so a button can be found as
                // pnlCommands.Controls["RED_ON"].
                button.Name = button.Text = table.Name;
                button.Width = 140;
                // The field is read from light at click time, and each lambda captures its own
                // loop variable table.
                button.Click += (sender, e) => Send((byte[])table.GetValue(light));
                pnlCommands.Controls.Add(button);
            }
            this.Controls.AddRange(new Control[] { btnFind, cmbPort, lblStatus, pnlCommands });
        }

        private void OnFind(object sender, EventArgs e)
        {
            cmbPort.Items.Clear();
            cmbPort.Items.AddRange(light.FindDevices());
            // With nothing found, SelectedIndex stays -1 and the port text is empty.
            if (cmbPort.Items.Count > 0)
            {
                cmbPort.SelectedIndex = 0;
            }
            lblStatus.Text = cmbPort.Items.Count == 0 ? "No USB light found" : "Found " + cmbPort.Items.Count + " USB light(s)";
        }

        private void Send(byte[] command)
        {
            light.CommPort = cmbPort.Text;
            byte[] reply = light.SendCommand(command);
            // BitConverter gives uppercase dash-separated hex, for example A0-01-01-A2.
            lblStatus.Text = reply == null ? "No reply" : "Reply " + BitConverter.ToString(reply);
        }
    }
}
