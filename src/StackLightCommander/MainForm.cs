/*
 * Holds one SerialLightBase for the model chosen in cmbModel and refills the command, state and
 * flash combos with that model's labels whenever the choice changes. Find fills the port combo
 * from the light's FindDevices. Send turns the selected combo indexes into command bytes, points
 * the light at the chosen port, sends and reports. The light object is replaced on each model
 * change, so port and serial settings do not carry over between models.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LibUSBlight;

namespace StackLightCommander
{
    /// <summary>
    /// Chooses a light model, finds its lights, and sends the command picked from the model's own
    /// combo labels to the chosen port, showing what was sent and the reply as hex.
    /// </summary>
    class MainForm : Form
    {
        internal ComboBox cmbModel = new ComboBox();
        internal Button btnFind = new Button();
        internal ComboBox cmbPort = new ComboBox();
        internal ComboBox cmbCommand = new ComboBox();
        internal ComboBox cmbState = new ComboBox();
        internal ComboBox cmbFlash = new ComboBox();
        internal Button btnSend = new Button();
        internal Label lblStatus = new Label();

        private SerialLightBase light;
        private Utils utils = new Utils();

        public MainForm()
        {
            this.Text = "StackLightCommander " + utils.GetAppVersion();
            this.ClientSize = new Size(520, 150);

            cmbModel.Items.AddRange(new object[] { "USB light", "OS light", "M4B light" });
            cmbModel.SelectedIndexChanged += OnModelChanged;
            btnFind.Text = "Find";
            btnFind.Click += OnFind;
            btnSend.Text = "Send";
            btnSend.Click += OnSend;
            lblStatus.AutoSize = true;

            Place(cmbModel, 10, 10, 150);
            Place(btnFind, 170, 10, 80);
            Place(cmbPort, 260, 10, 150);
            Place(cmbCommand, 10, 50, 150);
            Place(cmbState, 170, 50, 120);
            Place(cmbFlash, 300, 50, 110);
            Place(btnSend, 420, 50, 80);
            Place(lblStatus, 10, 100, 0);
            // This is set after the handler is attached, so OnModelChanged runs now and light is
            // never null when Find or Send is clicked.
            cmbModel.SelectedIndex = 0;
        }

        private void Place(Control control, int x, int y, int width)
        {
            control.Location = new Point(x, y);
            // DropDownList limits Text to one of the items, which BuildCommand relies on when it
            // looks up a USB field by name.
            if (control is ComboBox)
            {
                ((ComboBox)control).DropDownStyle = ComboBoxStyle.DropDownList;
            }
            if (width > 0)
            {
                control.Width = width;
            }
            this.Controls.Add(control);
        }

        private static void Fill(ComboBox combo, string[] labels)
        {
            combo.Items.Clear();
            combo.Items.AddRange(labels);
            // An empty list disables the combo and leaves SelectedIndex at -1.
            combo.Enabled = labels.Length > 0;
            if (combo.Enabled)
            {
                combo.SelectedIndex = 0;
            }
        }

        private void OnModelChanged(object sender, EventArgs e)
        {
            string[] states = Enum.GetNames(typeof(ClassOSlight.State));
            switch (cmbModel.SelectedIndex)
            {
                case 1:
                    light = new ClassOSlight();
                    Fill(cmbCommand, ClassOSlight.ComboColors);
                    Fill(cmbState, states);
                    Fill(cmbFlash, new string[0]);
                    break;
                case 2:
                    light = new ClassM4Blight();
                    Fill(cmbCommand, ClassM4Blight.ComboColors);
                    Fill(cmbState, ClassM4Blight.ComboBuzzer);
                    Fill(cmbFlash, ClassM4Blight.ComboFlash);
                    break;
                default:
                    light = new ClassUSBlight();
                    // The USB commands are the names of ClassUSBlight's public fields, and
                    // BuildCommand reads the chosen field back by the same name.
                    Fill(cmbCommand, Array.ConvertAll(typeof(ClassUSBlight).GetFields(), f => f.Name));
                    Fill(cmbState, new string[0]);
                    Fill(cmbFlash, new string[0]);
                    break;
            }
            // Ports found for the previous model are dropped, so nothing is sent to a port of
            // another model until Find runs again.
            cmbPort.Items.Clear();
            lblStatus.Text = "";
        }

        private void OnFind(object sender, EventArgs e)
        {
            Fill(cmbPort, light.FindDevices());
            lblStatus.Text = cmbPort.Items.Count == 0 ? "No " + cmbModel.Text + " found" : "Found " + cmbPort.Items.Count + " " + cmbModel.Text;
        }

        private byte[] BuildCommand()
        {
            int i = cmbCommand.SelectedIndex;
            if (light is ClassOSlight os)
            {
                ClassOSlight.State state = (ClassOSlight.State)cmbState.SelectedIndex;
                // BUZZER_INDEX in the command combo picks the buzzer command. Any other index is
                // cast to a colour; for example, Red with On builds 7e aa 01 01 ef.
                return i == ClassOSlight.BUZZER_INDEX ? os.BuildBuzzerCommand(state) : os.BuildColorCommand((ClassOSlight.Colors)i, state);
            }
            if (light is ClassM4Blight m4b)
            {
                // Each index is shifted by one because combo index 0 stands for enum value 1.
                return m4b.BuildCommand((ClassM4Blight.LightingMode)(i + 1), (ClassM4Blight.BuzzerMode)(cmbState.SelectedIndex + 1), (ClassM4Blight.FlashFrequency)(cmbFlash.SelectedIndex + 1));
            }
            return (byte[])typeof(ClassUSBlight).GetField(cmbCommand.Text).GetValue(light);
        }

        private void OnSend(object sender, EventArgs e)
        {
            byte[] command = BuildCommand();
            // By the setter tests, a port the light rejects leaves the previous CommPort. That is
            // why the status shows light.CommPort rather than the combo text.
            light.CommPort = cmbPort.Text;
            byte[] reply = light.SendCommand(command);
            lblStatus.Text = "Sent " + utils.ByteArrayToString(command) + " to " + light.CommPort + ", " +
                (reply == null ? "no reply" : "reply " + utils.ByteArrayToString(reply));
        }
    }
}
