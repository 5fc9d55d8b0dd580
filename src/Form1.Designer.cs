namespace SoftAVRLoader
{
    partial class Form1
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.ConnectBTN = new System.Windows.Forms.Button();
            this.ScanBTN = new System.Windows.Forms.Button();
            this.OpenBTN = new System.Windows.Forms.Button();
            this.WriteBTN = new System.Windows.Forms.Button();
            this.PortCB = new System.Windows.Forms.ComboBox();
            this.BaudCB = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.ConsoleLB = new System.Windows.Forms.Label();
            this.FsizeCB = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.HexTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ConnectBTN
            // 
            this.ConnectBTN.Location = new System.Drawing.Point(12, 12);
            this.ConnectBTN.Name = "ConnectBTN";
            this.ConnectBTN.Size = new System.Drawing.Size(93, 29);
            this.ConnectBTN.TabIndex = 0;
            this.ConnectBTN.Text = "Connect";
            this.ConnectBTN.UseVisualStyleBackColor = true;
            this.ConnectBTN.Click += new System.EventHandler(this.ConnectBTN_Click);
            // 
            // ScanBTN
            // 
            this.ScanBTN.Location = new System.Drawing.Point(12, 47);
            this.ScanBTN.Name = "ScanBTN";
            this.ScanBTN.Size = new System.Drawing.Size(93, 29);
            this.ScanBTN.TabIndex = 1;
            this.ScanBTN.Text = "Scan";
            this.ScanBTN.UseVisualStyleBackColor = true;
            this.ScanBTN.Click += new System.EventHandler(this.ScanBTN_Click);
            // 
            // OpenBTN
            // 
            this.OpenBTN.Location = new System.Drawing.Point(12, 118);
            this.OpenBTN.Name = "OpenBTN";
            this.OpenBTN.Size = new System.Drawing.Size(93, 29);
            this.OpenBTN.TabIndex = 2;
            this.OpenBTN.Text = "Open";
            this.OpenBTN.UseVisualStyleBackColor = true;
            this.OpenBTN.Click += new System.EventHandler(this.OpenBTN_Click);
            // 
            // WriteBTN
            // 
            this.WriteBTN.Location = new System.Drawing.Point(12, 153);
            this.WriteBTN.Name = "WriteBTN";
            this.WriteBTN.Size = new System.Drawing.Size(93, 29);
            this.WriteBTN.TabIndex = 3;
            this.WriteBTN.Text = "Write";
            this.WriteBTN.UseVisualStyleBackColor = true;
            this.WriteBTN.Click += new System.EventHandler(this.WriteBTN_Click);
            // 
            // PortCB
            // 
            this.PortCB.FormattingEnabled = true;
            this.PortCB.Location = new System.Drawing.Point(347, 15);
            this.PortCB.Name = "PortCB";
            this.PortCB.Size = new System.Drawing.Size(71, 24);
            this.PortCB.TabIndex = 4;
            // 
            // BaudCB
            // 
            this.BaudCB.FormattingEnabled = true;
            this.BaudCB.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600",
            "115200",
            "256000",
            "921600",
            "2000000"});
            this.BaudCB.Location = new System.Drawing.Point(347, 50);
            this.BaudCB.Name = "BaudCB";
            this.BaudCB.Size = new System.Drawing.Size(71, 24);
            this.BaudCB.TabIndex = 5;
            this.BaudCB.Text = "115200";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(297, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 16);
            this.label1.TabIndex = 6;
            this.label1.Text = "Port";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(297, 53);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 16);
            this.label2.TabIndex = 7;
            this.label2.Text = "Baud";
            // 
            // ConsoleLB
            // 
            this.ConsoleLB.AutoSize = true;
            this.ConsoleLB.Location = new System.Drawing.Point(120, 195);
            this.ConsoleLB.Name = "ConsoleLB";
            this.ConsoleLB.Size = new System.Drawing.Size(43, 16);
            this.ConsoleLB.TabIndex = 8;
            this.ConsoleLB.Text = "Hello)";
            // 
            // FsizeCB
            // 
            this.FsizeCB.FormattingEnabled = true;
            this.FsizeCB.Items.AddRange(new object[] {
            "1024",
            "2048",
            "4096",
            "8192",
            "16384",
            "32768",
            "65536"});
            this.FsizeCB.Location = new System.Drawing.Point(347, 121);
            this.FsizeCB.Name = "FsizeCB";
            this.FsizeCB.Size = new System.Drawing.Size(71, 24);
            this.FsizeCB.TabIndex = 9;
            this.FsizeCB.Text = "8192";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(267, 124);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 16);
            this.label3.TabIndex = 10;
            this.label3.Text = "Flash Size";
            // 
            // HexTB
            // 
            this.HexTB.Font = new System.Drawing.Font("Consolas", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.HexTB.Location = new System.Drawing.Point(12, 223);
            this.HexTB.Multiline = true;
            this.HexTB.Name = "HexTB";
            this.HexTB.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.HexTB.Size = new System.Drawing.Size(421, 201);
            this.HexTB.TabIndex = 11;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(446, 436);
            this.Controls.Add(this.HexTB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.FsizeCB);
            this.Controls.Add(this.ConsoleLB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.BaudCB);
            this.Controls.Add(this.PortCB);
            this.Controls.Add(this.WriteBTN);
            this.Controls.Add(this.OpenBTN);
            this.Controls.Add(this.ScanBTN);
            this.Controls.Add(this.ConnectBTN);
            this.Name = "Form1";
            this.Text = "SAVRLoad";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ConnectBTN;
        private System.Windows.Forms.Button ScanBTN;
        private System.Windows.Forms.Button OpenBTN;
        private System.Windows.Forms.Button WriteBTN;
        private System.Windows.Forms.ComboBox PortCB;
        private System.Windows.Forms.ComboBox BaudCB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label ConsoleLB;
        private System.Windows.Forms.ComboBox FsizeCB;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox HexTB;
    }
}
