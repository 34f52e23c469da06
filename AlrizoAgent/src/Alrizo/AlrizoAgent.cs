/*
 * Shows a small window with Start and Stop buttons that run an AgentService in the foreground,
 * switching which button is enabled so that only one is clickable at a time. Both buttons begin
 * disabled, and Load enables Start. Start builds a fresh agent and enables Stop if it starts. Stop
 * asks the agent to stop and re-enables Start if it does. Every failure is written through the
 * log4net logger "AlrizoAgent" and shown in a message box, and the buttons are restored so the
 * user can try again. Closing the window stops the agent when Stop is enabled.
 */
using Alrizo.Agent;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using log4net;

namespace Alrizo {
    public class AlrizoAgent : Form {

        private ILog _log;
        /// <summary>
        /// Set only by Start and reset to null when starting fails; Stop keeps the reference after
        /// a successful stop.
        /// </summary>
        private AgentService _service;

        private IContainer components;
        private Button btnStart;
        private Button btnStop;

        public AlrizoAgent() {
            _log = LogManager.GetLogger("AlrizoAgent");
            InitializeComponent();
        }

        private void btnStart_Click(object sender, EventArgs e) {
            Start();
        }

        private void btnStop_Click(object sender, EventArgs e) {
            Stop();
        }

        private void AlrizoAgent_FormClosing(object sender, FormClosingEventArgs e) {
            // An enabled Stop button is the form's sign that the agent is running. The close still
            // goes ahead if stopping fails, because e.Cancel is never set.
            if (btnStop.Enabled) {
                Stop();
            }
        }

        /// <summary>
        /// Start can only be clicked once the form has loaded, because InitializeComponent creates
        /// both buttons disabled.
        /// </summary>
        private void AlrizoAgent_Load(object sender, EventArgs e) {
            btnStart.Enabled = true;
        }
        private void LogDebug(string format, params object[] args) {
            _log.DebugFormat(format, args);
        }

        private void LogError(string format, params object[] args) {
            _log.ErrorFormat(format, args);
        }

        private void LogException(Exception e) {
            _log.Fatal("Exception", e);
        }

        private void LogInfo(string format, params object[] args) {
            _log.InfoFormat(format, args);
        }

        private void Start() {
            try {
                // Disabling Start before creating the agent keeps a second click from starting
                // another AgentService while this one starts.
                btnStart.Enabled = false;

                _service = new AgentService();

                if (_service.Start()) {
                    btnStop.Enabled = true;
                    LogInfo("~~~~~~~~~~Agent Started.~~~~~~~~~~");
                }
                else {
                    // Clearing the reference means a later Stop reports that no agent has been
                    // created instead of calling into a failed one.
                    _service = null;

                    LogError("Agent Failed to Start.");

                    MessageBox.Show(
                        this,
                        "Agent did not start.  Please check Log.",
                        "AlrizoAgent",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    btnStart.Enabled = true;
                }
            }
            catch (Exception ex) {
                _service = null;

                // LogException writes at Fatal level with the exception attached, so the stack
                // trace reaches the log as well as the message box.
                LogException(ex);

                MessageBox.Show(
                    this,
                    string.Format("Unable to start Agent.\n\nException:\n[{0}]\n[{1}]",
                                  ex.Message, ex.StackTrace),
                    "AlrizoAgent",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                btnStart.Enabled = true;
            }
        }

        private void Stop() {
            // The Stop button's state is captured before it is disabled so that every failure path
            // can restore it: Stop again if it was enabled, otherwise Start. For example, a failed
            // stop during form closing re-enables Stop.
            bool enableStop = btnStop.Enabled;

            try {
                btnStop.Enabled = false;

                if (_service != null) {
                    // An agent that exists but is not started needs no stop call, so only Start is
                    // made clickable again.
                    if (_service.IsStarted) {
                        if (_service.Stop()) {
                            btnStart.Enabled = true;
                            LogInfo("~~~~~~~~~~Agent Stopped.~~~~~~~~~~");
                        }
                        else {
                            LogError("Agent Failed to Stop.");

                            MessageBox.Show(
                                this,
                                "Agent Failed to Stop.  Please check Log.",
                                "AlrizoAgent",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                            if (enableStop) {
                                btnStop.Enabled = true;
                            }
                            else {
                                btnStart.Enabled = true;
                            }
                        }
                    }
                    else {
                        // Stop stays disabled here because there is nothing left to stop.
                        btnStart.Enabled = true;
                    }
                }
                else {
                    LogError("Agent has not been created.");

                    MessageBox.Show(
                        this,
                        "Agent has not been created.",
                        "AlrizoAgent",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    if (enableStop) {
                        btnStop.Enabled = true;
                    }
                    else {
                        btnStart.Enabled = true;
                    }
                }
            }
            catch (Exception ex) {

                LogException(ex);

                MessageBox.Show(
                    this,
                    string.Format("Unable to stop Agent.\n\nException:\n[{0}]\n[{1}]",
                                  ex.Message, ex.StackTrace),
                    "AlrizoAgent",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                if (enableStop) {
                    btnStop.Enabled = true;
                }
                else {
                    btnStart.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Releases designer components when disposing explicitly, then lets Form free the window.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places both disabled buttons side by side in a fixed-size, non-maximizable window
        /// centered on screen, and wires the Click, FormClosing and Load handlers.
        /// </summary>
        private void InitializeComponent() {
            this.btnStart = new Button();
            this.btnStop = new Button();
            this.SuspendLayout();
            // 
            // btnStart
            // 
            this.btnStart.Enabled = false;
            this.btnStart.Location = new Point(13, 13);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new Size(75, 23);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Start";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new Point(118, 13);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new Size(75, 23);
            this.btnStop.TabIndex = 1;
            this.btnStop.Text = "Stop";
            this.btnStop.UseVisualStyleBackColor = true;
            this.btnStop.Click += new EventHandler(this.btnStop_Click);
            // 
            // AlrizoAgent
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(205, 49);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "AlrizoAgent";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Alrizo Agent";
            this.FormClosing += new FormClosingEventHandler(this.AlrizoAgent_FormClosing);
            this.Load += new EventHandler(this.AlrizoAgent_Load);
            this.ResumeLayout(false);
        }
    }
}
