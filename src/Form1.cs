/*
 * Builds one PostScript file from fixed template parts and generated text fragments, turns it into
 * a password-protected PDF with Ghostscript, and then closes itself. On load, ObjStreamReader
 * fills the static line lists from disk, ObjStreamWriter writes them out in a set order as pk.ps
 * and also writes the pk.bat command, and Form1_Load then runs that batch and waits for it to
 * finish. The three steps share state only through the static lists and the files on disk, so they
 * must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Diagnostics;

namespace pk
{
    public partial class Form1 : Form
    {

       

        /// <summary>
        /// Holds the lines of the template header. The writer emits these lines three times, once
        /// at the start of each of the three sections of pk.ps.
        /// </summary>
        public static List<string> header = new List<string>();
        /// <summary>
        /// Hold the three label template files. Each one closes one of the three sections written
        /// to pk.ps.
        /// </summary>
        public static List<string> label = new List<string>();
        public static List<string> label1 = new List<string>();
        public static List<string> label2 = new List<string>();
        /// <summary>
        /// Each list holds the lines of one fragment file. The numeric suffix matches the fragment
        /// file name except for input and input1, which are read from tpk1 and tpk3. The lists are
        /// static and never cleared, so a second read would append the same lines again.
        /// </summary>
        public static List<string> input = new List<string>();
        public static List<string> input1 = new List<string>();
        public static List<string> input10 = new List<string>();
        public static List<string> input14 = new List<string>();
        public static List<string> input16 = new List<string>();
        public static List<string> input19 = new List<string>();
        public static List<string> input20 = new List<string>();
        public static List<string> input21 = new List<string>();
        public static List<string> input22 = new List<string>();
        public static List<string> input23 = new List<string>();
        public static List<string> input24 = new List<string>();
        public static List<string> input25 = new List<string>();
        public static List<string> input26 = new List<string>();

        /// <summary>
        /// Disposed in Dispose(bool) only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        

        /// <summary>
        /// Output folder for both pk.ps and pk.bat. The batch path in Form1_Load and the paths
        /// inside the Ghostscript command are literals, so they must be changed together with this
        /// folder.
        /// </summary>
        string postScriptFolder = @"C:/xampp/htdocs/dorranex_DEVEL/PostScript/";
        /// <summary>
        /// Folder of generated text fragments. The fixed template parts come from templateFolder.
        /// </summary>
        string fragmentFolder = @"C:/xampp/htdocs/dorranex_DEVEL/PostScript/tmp_jdoe/";
        /// <summary>
        /// Folder of header.ps and the three label files.
        /// </summary>
        string templateFolder = @"C:/xampp/htdocs/dorranex_DEVEL/PostScript/_pk/";





        /// <summary>
        /// Only builds the form. All the work happens in the Load handler.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Does the whole job on load, with no user input.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Reading must come first, because the writer only emits what is already in the static
            // lists. If a read fails, the writer still runs with whatever lists were filled.
            ObjStreamReader();
            // Writes pk.ps and the pk.bat that the process below starts.
            ObjStreamWriter();


            // Runs the batch written just before. Its path is a literal here and is not built from
            // postScriptFolder.
            Process proc = new Process();
                // Output redirection requires UseShellExecute to be false.
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.FileName = @"c:\xampp\htdocs\dorranex_DEVEL\PostScript\pk.bat";
                proc.StartInfo.Arguments = "";
                proc.StartInfo.RedirectStandardOutput = true;
                proc.Start();
                // Reading the output to its end keeps a full pipe from stopping the batch.
                proc.StandardOutput.ReadToEnd();
                // Blocks the UI thread until Ghostscript has finished, so pk.pdf is complete
                // before the form goes away.
                proc.WaitForExit();
                // Disposes the form that Program passes to Application.Run, so the application
                // ends once the batch is done.
                this.Dispose();
            

        }







        /// <summary>
        /// Loads four template files and thirteen fragment files line by line into their static
        /// lists. A single try wraps all the reads, so the first missing or unreadable file stops
        /// the rest. Lists read before that point keep their lines, and later lists stay as they
        /// were.
        /// </summary>
        public void ObjStreamReader()          {

            try
            {

                StreamReader reader;

                string text;

                // ReadLine drops the line endings. The writer adds them back with WriteLine, so a
                // missing final newline in a source file becomes one in the output.
                using (reader = new StreamReader(templateFolder + @"header.ps"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        header.Add(text);
                    }
                }

                using (reader = new StreamReader(templateFolder + @"label.ps"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        label.Add(text);
                    }
                }
                using (reader = new StreamReader(templateFolder + @"label1.ps"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        label1.Add(text);
                    }
                }
                using (reader = new StreamReader(templateFolder + @"label2.ps"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        label2.Add(text);
                    }
                }


                // Fragments come from fragmentFolder, while templates come from templateFolder.
                using (reader = new StreamReader (fragmentFolder + @"tpk1.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input.Add(text);
                    }
                }
                
                // The tpk3 fragment goes into input1, which the writer places in the third section
                // rather than next to input.
                using (reader = new StreamReader(fragmentFolder + @"tpk3.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input1.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text10.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input10.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text14.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input14.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text16.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input16.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text19.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input19.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text20.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input20.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text21.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input21.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text22.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input22.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text23.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input23.Add(text);
                    }
                }


                using (reader = new StreamReader(fragmentFolder + @"text24.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input24.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text25.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input25.Add(text);
                    }
                }

                using (reader = new StreamReader(fragmentFolder + @"text26.jdoe"))
                {
                    while ((text = reader.ReadLine()) != null)
                    {
                        input26.Add(text);
                    }
                }


            }
            catch (Exception e)
            {
                // The same two messages are shown whichever file failed. Only the exception
                // message tells them apart.
                MessageBox.Show("The file could not be read:");
                MessageBox.Show(e.Message);
            }

        }


        /// <summary>
        /// Overwrites pk.ps with three sections. Each section starts with the header and ends with
        /// a label part: input and input10 to input20 with label, then input21 to input24 with
        /// label1, then input25, input26 and input1 with label2. It then overwrites pk.bat with a
        /// single Ghostscript command line.
        /// </summary>
        public void ObjStreamWriter()
        {

            try
            {

                // StreamWriter replaces any existing pk.ps. An empty list adds nothing to the
                // file.
                using (StreamWriter merger = new StreamWriter(postScriptFolder + @"pk.ps"))
                {

                    // ElementAt on a List uses the indexer, so each loop is linear in its list
                    // length.
                    for (int i = 0; i < header.Count; i++)
                    {
                        merger.WriteLine(header.ElementAt(i));
                    }

                    for (int i = 0; i < input.Count; i++)
                    {
                        merger.WriteLine(input.ElementAt(i));
                    }

                    for (int i = 0; i < input10.Count; i++)
                    {
                        merger.WriteLine(input10.ElementAt(i));
                    }

                    for (int i = 0; i < input14.Count; i++)
                    {
                        merger.WriteLine(input14.ElementAt(i));
                    }

                    for (int i = 0; i < input16.Count; i++)
                    {
                        merger.WriteLine(input16.ElementAt(i));
                    }

                    for (int i = 0; i < input19.Count; i++)
                    {
                        merger.WriteLine(input19.ElementAt(i));
                    }

                    for (int i = 0; i < input20.Count; i++)
                    {
                        merger.WriteLine(input20.ElementAt(i));
                        
                    }

                    // Ends the first section. The header that follows starts the second.
                    for (int i = 0; i < label.Count; i++)
                    {
                        merger.WriteLine(label.ElementAt(i));
                    }

                    // The second copy of the header.
                    for (int i = 0; i < header.Count; i++)
                    {
                        merger.WriteLine(header.ElementAt(i));
                    }



                    for (int i = 0; i < input21.Count; i++)
                    {
                        merger.WriteLine(input21.ElementAt(i));
                    }

                    for (int i = 0; i < input22.Count; i++)
                    {
                        merger.WriteLine(input22.ElementAt(i));
                    }

                    for (int i = 0; i < input23.Count; i++)
                    {
                        merger.WriteLine(input23.ElementAt(i));
                    }

                    for (int i = 0; i < input24.Count; i++)
                    {
                        merger.WriteLine(input24.ElementAt(i));
                    }

                    for (int i = 0; i < label1.Count; i++)
                    {
                        merger.WriteLine(label1.ElementAt(i));
                    }



                    // The third copy of the header starts the last section.
                    for (int i = 0; i < header.Count; i++)
                    {
                        merger.WriteLine(header.ElementAt(i));
                    }

                    for (int i = 0; i < input25.Count; i++)
                    {
                        merger.WriteLine(input25.ElementAt(i));
                    }

                    for (int i = 0; i < input26.Count; i++)
                    {
                        merger.WriteLine(input26.ElementAt(i));
                    }

                    // The tpk3 fragment comes after text26 in this section.
                    for (int i = 0; i < input1.Count; i++)
                    {
                        merger.WriteLine(input1.ElementAt(i));
                    }


                    for (int i = 0; i < label2.Count; i++)
                    {
                        merger.WriteLine(label2.ElementAt(i));
                    }

                }

                // Runs even when no fragment was read, so the batch is rewritten on every start.
                // If an earlier write throws, pk.bat is not rewritten and Form1_Load runs whatever
                // pk.bat already exists.
                using (StreamWriter writer = new StreamWriter(postScriptFolder + @"pk.bat"))
                {

                    // -dBATCH and -dNOPAUSE let Ghostscript exit without prompting. pdfwrite with
                    // -sOwnerPassword produces the protected PDF. The pk.ps and pk.pdf paths here
                    // must stay in step with postScriptFolder.
                    string command = @"c:\xampp\htdocs\dorranex_DEVEL\PostScript\gs\gswin32c.exe -Ic:/xampp/htdocs/dorranex_DEVEL/Postscript/gs/ -dBATCH -q -dNOPAUSE -sDEVICE=pdfwrite -sOwnerPassword=OWNER_PASSWORD_PLACEHOLDER   -sOutputFile=C:/xampp/htdocs/dorranex_DEVEL/PostScript/pk.pdf C:/xampp/htdocs/dorranex_DEVEL/PostScript/pk.ps";

                    // The batch holds just this one command, which uses absolute paths, so the
                    // working directory of the started process does not matter.
                    writer.WriteLine(command);

                }

            }
            catch (Exception e)
            {
                // This message says "read" even though it comes from the write step.
                MessageBox.Show("The file could not be read:");
                MessageBox.Show(e.Message);
            }





        }

        /// <summary>
        /// Frees the designer container when called with disposing true, then lets the base Form
        /// release its handle.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only the size and title, and wires Form1_Load. The form has no controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "Form1";
            this.Text = "Form1";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResumeLayout(false);

        }
    }
}
