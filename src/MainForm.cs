/*
 * Shows a dialog of checkboxes for game launch options and saves them to a file in the user's
 * application data folder. The constructor lays out the controls, then loads the options from that
 * file, or uses a new LaunchOptions when the file is absent, and copies each flag into its
 * checkbox. Each checkbox's CheckedChanged handler writes its state back into the shared Options
 * object. Save and Exit serializes that object to the file, Exit closes without writing, and Reset
 * deletes the file and reloads.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ContentSerialization;
using Common;
using System;

namespace FezStartupParameters
{
    public class MainForm : Form
    {
        /// <summary>
        /// Resolves to the FEZ folder under the roaming application data directory. Loading, saving
        /// and reset all use this same file.
        /// </summary>
        private static readonly string FilePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FEZ"), "LaunchOptions");
        private IContainer components;
        private CheckBox WindowedCheck;
        private CheckBox DisableGamepadCheck;
        private CheckBox Force60Check;
        private CheckBox SinglethreadedCheck;
        private CheckBox NoLightingCheck;
        private Button ExitButton;
        private Button SaveAndExitButton;
        private ToolTip MainToolTip;
        private Label HoverCaption;
        private Button DefaultsButton;
        private CheckBox NoSteamworksCheck;
        private CheckBox PauseUnfocusCheck;
        private CheckBox PowerSavingCheck;
        
        /// <summary>
        /// The single object that the handlers edit and that is saved. It is replaced on every load
        /// or reset.
        /// </summary>
        private LaunchOptions Options;

        /// <summary>
        /// The tooltip is created inside components, so disposing the container releases it too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Layout

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(MainForm));
            WindowedCheck = new System.Windows.Forms.CheckBox();
            DisableGamepadCheck = new System.Windows.Forms.CheckBox();
            Force60Check = new System.Windows.Forms.CheckBox();
            SinglethreadedCheck = new System.Windows.Forms.CheckBox();
            NoLightingCheck = new System.Windows.Forms.CheckBox();
            ExitButton = new System.Windows.Forms.Button();
            SaveAndExitButton = new System.Windows.Forms.Button();
            MainToolTip = new System.Windows.Forms.ToolTip(components);
            NoSteamworksCheck = new System.Windows.Forms.CheckBox();
            PauseUnfocusCheck = new System.Windows.Forms.CheckBox();
            HoverCaption = new System.Windows.Forms.Label();
            DefaultsButton = new System.Windows.Forms.Button();
            PowerSavingCheck = new System.Windows.Forms.CheckBox();
            SuspendLayout();
            // 
            // WindowedCheck
            // 
            WindowedCheck.AutoSize = true;
            WindowedCheck.Location = new System.Drawing.Point(29, 50);
            WindowedCheck.Name = "WindowedCheck";
            WindowedCheck.Size = new System.Drawing.Size(169, 17);
            WindowedCheck.TabIndex = 0;
            WindowedCheck.Text = "Force Windowed Mode (-w)";
            MainToolTip.SetToolTip(WindowedCheck, "Lets you start the game if your monitor does not support the default fullscreen resolution.");
            WindowedCheck.UseVisualStyleBackColor = true;
            WindowedCheck.CheckedChanged += new System.EventHandler(WindowedCheck_CheckedChanged);
            // 
            // DisableGamepadCheck
            // 
            DisableGamepadCheck.AutoSize = true;
            DisableGamepadCheck.Location = new System.Drawing.Point(29, 73);
            DisableGamepadCheck.Name = "DisableGamepadCheck";
            DisableGamepadCheck.Size = new System.Drawing.Size(188, 17);
            DisableGamepadCheck.TabIndex = 1;
            DisableGamepadCheck.Text = "Disable Gamepad Support (-ng)";
            MainToolTip.SetToolTip(DisableGamepadCheck, "Fixes unwanted character movement or camera panning, if you're playing with the keyboard.");
            DisableGamepadCheck.UseVisualStyleBackColor = true;
            DisableGamepadCheck.CheckedChanged += new System.EventHandler(DisableGamepadCheck_CheckedChanged);
            // 
            // Force60Check
            // 
            Force60Check.AutoSize = true;
            Force60Check.Location = new System.Drawing.Point(29, 96);
            Force60Check.Name = "Force60Check";
            Force60Check.Size = new System.Drawing.Size(152, 17);
            Force60Check.TabIndex = 2;
            Force60Check.Text = "Force 60hz (--force-60hz)";
            MainToolTip.SetToolTip(Force60Check, manager.GetString("Force60Check.ToolTip"));
            Force60Check.UseVisualStyleBackColor = true;
            Force60Check.CheckedChanged += new System.EventHandler(Force60Check_CheckedChanged);
            // 
            // SinglethreadedCheck
            // 
            SinglethreadedCheck.AutoSize = true;
            SinglethreadedCheck.Location = new System.Drawing.Point(29, 119);
            SinglethreadedCheck.Name = "SinglethreadedCheck";
            SinglethreadedCheck.Size = new System.Drawing.Size(160, 17);
            SinglethreadedCheck.TabIndex = 3;
            SinglethreadedCheck.Text = "Singlethreaded Mode (-st)";
            MainToolTip.SetToolTip(SinglethreadedCheck, "Fixes crashes while loading and rendering issues on some hardware.");
            SinglethreadedCheck.UseVisualStyleBackColor = true;
            SinglethreadedCheck.CheckedChanged += new System.EventHandler(SinglethreadedCheck_CheckedChanged);
            // 
            // NoLightingCheck
            // 
            NoLightingCheck.AutoSize = true;
            NoLightingCheck.Location = new System.Drawing.Point(29, 142);
            NoLightingCheck.Name = "NoLightingCheck";
            NoLightingCheck.Size = new System.Drawing.Size(133, 17);
            NoLightingCheck.TabIndex = 4;
            NoLightingCheck.Text = "Disable Lighting (-nl)";
            MainToolTip.SetToolTip(NoLightingCheck, "Disables cloud shadows, geometry lighting and time-of-day effects, \r\nwhich allows better performance on older hardware.");
            NoLightingCheck.UseVisualStyleBackColor = true;
            NoLightingCheck.CheckedChanged += new System.EventHandler(NoLightingCheck_CheckedChanged);
            // 
            // ExitButton
            // 
            ExitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            ExitButton.Location = new System.Drawing.Point(55, 308);
            ExitButton.Name = "ExitButton";
            ExitButton.Size = new System.Drawing.Size(134, 25);
            ExitButton.TabIndex = 5;
            ExitButton.Text = "Exit Without Saving";
            ExitButton.UseVisualStyleBackColor = true;
            ExitButton.Click += new System.EventHandler(ExitButton_Click);
            // 
            // SaveAndExitButton
            // 
            SaveAndExitButton.Location = new System.Drawing.Point(55, 275);
            SaveAndExitButton.Name = "SaveAndExitButton";
            SaveAndExitButton.Size = new System.Drawing.Size(134, 25);
            SaveAndExitButton.TabIndex = 6;
            SaveAndExitButton.Text = "Save And Exit";
            SaveAndExitButton.UseVisualStyleBackColor = true;
            SaveAndExitButton.Click += new System.EventHandler(SaveAndExitButton_Click);
            // 
            // NoSteamworksCheck
            // 
            NoSteamworksCheck.AutoSize = true;
            NoSteamworksCheck.Location = new System.Drawing.Point(29, 165);
            NoSteamworksCheck.Name = "NoSteamworksCheck";
            NoSteamworksCheck.Size = new System.Drawing.Size(154, 17);
            NoSteamworksCheck.TabIndex = 8;
            NoSteamworksCheck.Text = "Disable Steamworks (-ns)";
            MainToolTip.SetToolTip(NoSteamworksCheck, manager.GetString("NoSteamworksCheck.ToolTip"));
            NoSteamworksCheck.UseVisualStyleBackColor = true;
            NoSteamworksCheck.CheckedChanged += new System.EventHandler(NoSteamworksCheck_CheckedChanged);
            // 
            // PauseUnfocusCheck
            // 
            PauseUnfocusCheck.AutoSize = true;
            PauseUnfocusCheck.Location = new System.Drawing.Point(29, 188);
            PauseUnfocusCheck.Name = "PauseUnfocusCheck";
            PauseUnfocusCheck.Size = new System.Drawing.Size(189, 17);
            PauseUnfocusCheck.TabIndex = 9;
            PauseUnfocusCheck.Text = "Disable Pause On Unfocus (-np)";
            MainToolTip.SetToolTip(PauseUnfocusCheck, "Disables the automatic pausing of gameplay when the FEZ windows loses focus.");
            PauseUnfocusCheck.UseVisualStyleBackColor = true;
            PauseUnfocusCheck.CheckedChanged += new System.EventHandler(PauseUnfocusCheck_CheckedChanged);
            // 
            // HoverCaption
            // 
            HoverCaption.AutoSize = true;
            HoverCaption.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            HoverCaption.Location = new System.Drawing.Point(46, 15);
            HoverCaption.Name = "HoverCaption";
            HoverCaption.Size = new System.Drawing.Size(163, 13);
            HoverCaption.TabIndex = 7;
            HoverCaption.Text = "(Hover on a setting for details)";
            HoverCaption.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // DefaultsButton
            // 
            DefaultsButton.Location = new System.Drawing.Point(55, 244);
            DefaultsButton.Name = "DefaultsButton";
            DefaultsButton.Size = new System.Drawing.Size(134, 25);
            DefaultsButton.TabIndex = 6;
            DefaultsButton.Text = "Reset To Defaults";
            DefaultsButton.UseVisualStyleBackColor = true;
            DefaultsButton.Click += new System.EventHandler(DefaultsButton_Click);
            // 
            // PowerSavingCheck
            // 
            PowerSavingCheck.AutoSize = true;
            PowerSavingCheck.Location = new System.Drawing.Point(28, 211);
            PowerSavingCheck.Name = "PowerSavingCheck";
            PowerSavingCheck.Size = new System.Drawing.Size(153, 17);
            PowerSavingCheck.TabIndex = 10;
            PowerSavingCheck.Text = "Power Saving Mode (-ps)";
            MainToolTip.SetToolTip(PowerSavingCheck, "Disables the automatic pausing of gameplay when the FEZ windows loses focus.");
            PowerSavingCheck.UseVisualStyleBackColor = true;
            PowerSavingCheck.CheckedChanged += new System.EventHandler(PowerSavingCheck_CheckedChanged);
            // 
            // MainForm
            // 
            AcceptButton = SaveAndExitButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = ExitButton;
            ClientSize = new System.Drawing.Size(255, 349);
            Controls.Add(PowerSavingCheck);
            Controls.Add(PauseUnfocusCheck);
            Controls.Add(NoSteamworksCheck);
            Controls.Add(HoverCaption);
            Controls.Add(DefaultsButton);
            Controls.Add(SaveAndExitButton);
            Controls.Add(ExitButton);
            Controls.Add(NoLightingCheck);
            Controls.Add(SinglethreadedCheck);
            Controls.Add(Force60Check);
            Controls.Add(DisableGamepadCheck);
            Controls.Add(WindowedCheck);
            Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(manager.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "FEZ Launch Options";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        public MainForm()
        {
            InitializeComponent();

            // This is set before the first load so that it is already in effect for the
            // deserialize call.
            SdlSerializer.IgnoreMissing = true;
            LoadLaunchOptions();
        }

        private void LoadLaunchOptions()
        {
            if (!File.Exists(FilePath))
                Options = new LaunchOptions();
            else
                Options = SdlSerializer.Deserialize<LaunchOptions>(FilePath);

            // Options is assigned first because setting Checked raises CheckedChanged, and those
            // handlers write into Options. Here they only write back the value just read.
            WindowedCheck.Checked = Options.ForceWindowed;
            DisableGamepadCheck.Checked = Options.DisableGamepad;
            Force60Check.Checked = Options.Force60Hz;
            SinglethreadedCheck.Checked = Options.SinglethreadedMode;
            NoLightingCheck.Checked = Options.DisableLighting;
            NoSteamworksCheck.Checked = Options.DisableSteamworks;
            PauseUnfocusCheck.Checked = Options.DisablePauseOnUnfocus;
            PowerSavingCheck.Checked = Options.PowerSavingMode;
        }

        private void ExitButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void SaveAndExitButton_Click(object sender, System.EventArgs e)
        {
            // Saves the flags as the checkbox handlers have left them.
            SdlSerializer.Serialize(FilePath, Options);

            Close();
        }

        private void WindowedCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.ForceWindowed = WindowedCheck.Checked;
        }

        private void DisableGamepadCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.DisableGamepad = DisableGamepadCheck.Checked;
        }

        private void Force60Check_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.Force60Hz = Force60Check.Checked;
        }

        private void SinglethreadedCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.SinglethreadedMode = SinglethreadedCheck.Checked;
        }

        private void NoLightingCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.DisableLighting = NoLightingCheck.Checked;
        }

        private void NoSteamworksCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.DisableSteamworks = NoSteamworksCheck.Checked;
        }

        private void PauseUnfocusCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.DisablePauseOnUnfocus = PauseUnfocusCheck.Checked;
        }

        private void PowerSavingCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            Options.PowerSavingMode = PowerSavingCheck.Checked;
        }

        private void DefaultsButton_Click(object sender, EventArgs e)
        {
            // The file is deleted at once, so a reset still holds if the user then exits without
            // saving. The reload then takes the missing-file branch and gets new LaunchOptions.
            if (File.Exists(FilePath))
                File.Delete(FilePath);

            LoadLaunchOptions();
        }
    }
}
