/*
 * Shows a startup window where the user either opens one of the cube's existing projects or
 * creates a new one. Either way, OpenedProject is raised with the chosen CubeProject as sender and
 * the window destroys itself. Creation runs on a worker thread. Every widget change it causes,
 * progress included, is posted back to the GTK thread through Application.Invoke. Closing the
 * window quits the application.
 */
using System;
using System.Threading;

using Gtk;
using Mono.Unix;

namespace cubeget {
	public partial class CubeProjectSelect : Gtk.Window {
		public event EventHandler OpenedProject;
		
		Cube.CubeProcess cube;
		string strProjName;
		
		public CubeProjectSelect(Cube.CubeProcess cube) : base(Gtk.WindowType.Toplevel) {
			this.Build();
			imgLogo.Pixbuf = Cube.CubeResources.LoadIcon("big", "cubelogo");
			
			this.cube = cube;
			this.cube.ProgressChanged += delegate(object sender, EventArgs e) {
				Gtk.Application.Invoke (delegate {
					// Progress arrives as the sender's string form, parsed as a double. Values
					// outside 0 to 1 are dropped so the bar's fraction stays in range.
					double val = double.Parse (sender.ToString ());
					if (val >= 0 && val <= 1)
						prgProgress.Fraction = val;
				});
			};
			btnOpenProj.Clicked += new EventHandler(OpenProj_Clicked);
			btnCreateProj.Clicked += new System.EventHandler(CreateProj_Clicked);
			cboProjects.Changed += new System.EventHandler(ProjItem_Changed);
			this.DeleteEvent += new Gtk.DeleteEventHandler(OnDeleteEvent);
			
			this.Initialize();
		}
		
		private void ProjItem_Changed(object sender, EventArgs e) {
			// Combo rows were appended in Projects order, so the active row index is also the
			// array index.
			Cube.CubeProject project = this.cube.Projects[cboProjects.Active];
			lblOS.Text = project.OperatingSystem;
			lblArch.Text = project.Architecture;
			lblDateCreated.Text = project.DateCreated;
		}
		
		private void Initialize() {
			this.cube.LoadProjects();
			entProjName.Text = this.cube.Configuration.ComputerName;
			
			if (this.cube.Configuration.IsAtLinuxSystem &&
			    this.cube.Configuration.ComputerName != "root") {
				this.grpCreate.Sensitive = true;
			}
			
			if (this.cube.Projects.Length > 0) {
				this.grpOpenExist.Sensitive = true;
				for (int lcv=0; lcv<this.cube.Projects.Length; lcv++)
					this.cboProjects.AppendText (this.cube.Projects[lcv].ProjectName);
				// Setting Active fires Changed, so the labels show the first project at once.
				cboProjects.Active = 0;
			}
		}
		
		private void OpenProj_Clicked(object sender, EventArgs e) {
			int idx = this.cboProjects.Active;
			
			if (this.OpenedProject != null)
				this.OpenedProject(this.cube.Projects[idx], EventArgs.Empty);
			
			this.Destroy ();
		}
		
		private void CreateProj_Clicked(object sender, EventArgs e) {
			if (entProjName.Text.Length == 0)
				return;
			
			prgProgress.Visible = true;
			
			// Disabled while the thread runs so a second creation can't start; both outcomes below
			// turn it back on.
			this.btnCreateProj.Sensitive = false;
			// The name is read here, on the GTK thread.
			strProjName = entProjName.Text;
			Thread thr = new Thread (new ThreadStart (this.CreateProject));
			thr.Start();
		}
		
		private void CreateProject() {
			// Spaces become hyphens before Trim, so leading spaces survive as hyphens: " my box"
			// gives "-my-box".
			int stat = cube.CreateProject(strProjName.Replace (" ", "-").Trim());
			if (stat == 0) {
				Gtk.Application.Invoke (delegate {
					this.btnCreateProj.Sensitive = true;
					this.OpenedProject (this.cube.Project, EventArgs.Empty);
					this.Destroy ();
				});
			} else {
				Gtk.Application.Invoke (delegate {
					Gtk.MessageDialog msg = new Gtk.MessageDialog(this
																	, Gtk.DialogFlags.Modal
																	, Gtk.MessageType.Error
																	, Gtk.ButtonsType.Ok
																	, string.Format(Catalog.GetString("Project {0} already exist. Please try another name or delete the project under projects directory"), entProjName.Text));
					msg.Title = Catalog.GetString("Project already exist");
					msg.Run ();
					msg.Destroy ();
		
					prgProgress.Visible = false;
					this.btnCreateProj.Sensitive = true;
				});
			}
		}
		
		protected void OnDeleteEvent (object sender, Gtk.DeleteEventArgs a) {
			global::Gtk.Application.Quit ();
			// RetVal true stops GTK's default handling of the close request; the main loop quits
			// instead.
			a.RetVal = true;
		}
	}
}
