/*
 * Drives the NoScriptEd main window in-process through its controls, simulated mouse events and
 * scripted dialog answers, then checks both the graph on screen and the script document behind it.
 * Each test builds a fresh MainFrame. Scripts are saved into a folder from Suite.NewDir, some are
 * reloaded through NSScriptDocument and ScriptPane.ToUI, and some are run by NSRun.exe through
 * Suite.Run, which must exit with 0. UpdateDocFromUI is called before every Save so that edits
 * made on the graph are copied into TargetDoc. Two test libraries are written as .nslib text: one
 * whose SET_LABEL names this assembly as its build-time plug-in, served by NSSET_LABEL, and one
 * with OPEN_DATA and a .csv drop shortcut.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GraphLib;
using NoScriptAPI;
using NoScriptEd;
using NoScriptEd.Controls;
using Xunit;

namespace Tools.Tests
{
	using static Forms;

	public class NoScriptEdTests
	{
		/// <summary>
		/// Finds a box by its caption; First throws when none matches, so a missing box fails the
		/// test at the lookup itself.
		/// </summary>
		static GraphNode Node(GraphControl p_Graph, string p_Name)
		{
			return p_Graph.Nodes.First(n => n.Caption == p_Name);
		}

		/// <summary>A rubber band drawn with the mouse over the canvas, from p_From to p_To.</summary>
		static void SelectRect(GraphControl p_Graph, System.Drawing.Point p_From, System.Drawing.Point p_To)
		{
			// Mouse events go to the graph's first child control, and the coordinates are taken in
			// that child's space.
			Control l_Pane = p_Graph.Controls[0];
			Mouse(l_Pane, "OnMouseDown", MouseButtons.Left, p_From.X, p_From.Y);
			// The move is sent with the left button held, between the press and the release, so
			// the gesture is a drag that ends at p_To.
			Mouse(l_Pane, "OnMouseMove", MouseButtons.Left, p_To.X, p_To.Y);
			Mouse(l_Pane, "OnMouseUp", MouseButtons.Left, p_To.X, p_To.Y);
		}

		[Fact]
		public void NewScriptConnectedSavedReopenedAndRun()
		{
			string l_Dir = Suite.NewDir();
			string l_Path = Path.Combine(l_Dir, "a.nscript");
			using (MainFrame l_Frame = new MainFrame())
			{
				ScriptPane l_Pane = Find<ScriptPane>(l_Frame);
				GraphControl l_Graph = Find<GraphControl>(l_Pane);
				// A new document holds exactly these two boxes; the captions are sorted, so the
				// check does not depend on the order of the nodes.
				Assert.Equal(new[] { "BEGIN_PROGRAM", "END_PROGRAM" }, l_Graph.Nodes.Select(n => n.Caption).OrderBy(c => c));
				// The Actions pane's single TreeView must list the Begin program entry two levels
				// below its first root node.
				Assert.Contains("Begin program", Find<ActionsPane>(l_Frame).Controls.OfType<TreeView>().Single().Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

				// A non-null result from ConnectPins is taken as proof that the out-to-in wire was
				// made.
				Assert.NotNull(l_Graph.ConnectPins(Node(l_Graph, "BEGIN_PROGRAM").GetPin("out"), Node(l_Graph, "END_PROGRAM").GetPin("in")));
				// A known Left of 420 gives the reload something to check.
				Node(l_Graph, "END_PROGRAM").Left = 420;
				// Copies the graph into TargetDoc before saving, so the 420 checked after the
				// reload is the value that was written.
				l_Frame.UpdateDocFromUI();
				Assert.True(l_Pane.TargetDoc.Save(l_Path));

				NSScriptDocument l_Opened = new NSScriptDocument();
				Assert.True(l_Opened.Load(l_Path));
				// The reopened document is loaded into the same pane, so the Node lookups below
				// read boxes built from the file.
				l_Pane.ToUI(l_Opened);
				Assert.Equal(420, Node(l_Graph, "END_PROGRAM").Left);
				Assert.Equal("in", Node(l_Graph, "BEGIN_PROGRAM").GetPin("out").GetConnectedPin().ID);
			}
			string l_Output;
			// NSRun.exe runs the saved script from its own folder; it must exit with 0, and
			// log.html in that folder is the sign of a run, with the tool's output as the failure
			// message.
			Assert.Equal(0, Suite.Run(l_Dir, "NSRun.exe", "a.nscript", out l_Output));
			Assert.True(File.Exists(Path.Combine(l_Dir, "log.html")), l_Output);
		}

		/// <summary>A click (or p_Event) of the mouse at the middle of p_Node.</summary>
		static void Click(GraphControl p_Graph, GraphNode p_Node, string p_Event = "OnMouseDown")
		{
			// Targets the box's centre: Left 100 and Width 80 give x = 100 + 40 = 140.
			Mouse(p_Graph.Controls[0], p_Event, MouseButtons.Left, p_Node.Left + p_Node.Width / 2, p_Node.Top + p_Node.Height / 2);
			// Only a press is paired with a release; any other event, such as a double click, is
			// sent alone.
			if (p_Event == "OnMouseDown")
				Mouse(p_Graph.Controls[0], "OnMouseUp", MouseButtons.Left, p_Node.Left + p_Node.Width / 2, p_Node.Top + p_Node.Height / 2);
		}

		[Fact]
		public void ParameterDialogsEditCallsAndCommentsKeepTheirPlace()
		{
			string l_Dir = Suite.NewDir();
			// The buildtime attribute points at this test assembly, which holds NSSET_LABEL, the
			// SET_LABEL plug-in that the later double click expects.
			File.WriteAllText(Path.Combine(l_Dir, "plug.nslib"), "<nslib title='Plug'><container title='Labels'>"
				+ "<function name='SET_LABEL' buildtime='" + typeof(NSSET_LABEL).Assembly.Location + "'><parameters><param name='label'/></parameters><flow><input/><output/></flow></function>"
				+ "</container></nslib>");
			using (MainFrame l_Frame = new MainFrame())
			{
				ScriptPane l_Pane = Find<ScriptPane>(l_Frame);
				GraphControl l_Graph = Find<GraphControl>(l_Pane);
				// The event args name END_PROGRAM as the double-clicked item; they are passed by
				// reflection to the graph's non-public InvokeNodeDoubleClick.
				GraphEventArgs l_Args = new GraphEventArgs();
				l_Args.Items.Add(Node(l_Graph, "END_PROGRAM"));
				// The answer is registered before the double click that opens the dialog, and it
				// types run.html into the ParamValue cell of the first row.
				AnswerDialog<NoScriptEd.Plugins.DefaultFunctionParamEditDlg>(d =>
					Find<DataGridView>(d).Rows[0].Cells["ParamValue"].Value = "run.html");
				l_Graph.GetType().GetMethod("InvokeNodeDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(l_Graph, new object[] { l_Args });
				// The parameter value edited in the dialog appears as the box's subtitle.
				Assert.Equal("run.html", Node(l_Graph, "END_PROGRAM").Subtitle);

				AnswerDialog<NoScriptEd.Dialogs.CommentEditDlg>(d => Find<TextBox>(d).Text = "note");
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add a comment").PerformClick();
				GraphNode l_Comment = Node(l_Graph, "Comment");
				Assert.Equal("note", l_Comment.Subtitle);
				// A positive width and height show that the new comment was given a size on the
				// canvas.
				Assert.True(l_Comment.Width > 0 && l_Comment.Height > 0);
				Assert.Contains(l_Pane.TargetDoc.Script.Comments, c => c.Comment == "note");

				// Edited and cancelled, then dragged: it stays, where it was dragged, in the file too.
				AnswerDialog<NoScriptEd.Dialogs.CommentEditDlg>(d => Find<TextBox>(d).Text = "changed", "Cancel");
				Click(l_Graph, l_Comment, "OnDoubleClick");
				Assert.Contains(l_Comment, l_Graph.Nodes);
				// The drag presses 20 px inside the comment's top-left corner and moves the mouse
				// by 100 across and 60 down.
				int l_X = l_Comment.Left + 20, l_Y = l_Comment.Top + 20;
				Mouse(l_Graph.Controls[0], "OnMouseDown", MouseButtons.Left, l_X, l_Y);
				Mouse(l_Graph.Controls[0], "OnMouseMove", MouseButtons.Left, l_X + 100, l_Y + 60);
				Mouse(l_Graph.Controls[0], "OnMouseUp", MouseButtons.Left, l_X + 100, l_Y + 60);
				// The expected corner is the old one plus the mouse movement: a comment at (50,
				// 50) is pressed at (70, 70), released at (170, 130), and is expected at (70 + 80,
				// 70 + 40) = (150, 110).
				System.Drawing.Point l_Dragged = new System.Drawing.Point(l_X + 80, l_Y + 40);
				l_Frame.UpdateDocFromUI();
				Assert.True(l_Pane.TargetDoc.Save(Path.Combine(l_Dir, "c.nscript")));
				NSScriptDocument l_Opened = new NSScriptDocument();
				Assert.True(l_Opened.Load(Path.Combine(l_Dir, "c.nscript")));
				l_Pane.ToUI(l_Opened);
				// The dragged position must come back from the saved file, not only from the graph
				// that was edited.
				Assert.Equal(l_Dragged, new System.Drawing.Point(Node(l_Graph, "Comment").Left, Node(l_Graph, "Comment").Top));
				Assert.Equal("note", Node(l_Graph, "Comment").Subtitle);

				// A library function with a build-time plug-in is edited by the plug-in, not the default dialog.
				Assert.True(l_Pane.TargetDoc.Script.AddReference("plug", l_Dir));
				// The library just added is read at index 1 of References.
				GraphNode l_Label = l_Pane.InstanciateAction(l_Pane.TargetDoc.Script.References[1].GetFunctionDefinition("SET_LABEL"));
				// The default dialog is answered with Cancel, and the answer is disposed after the
				// double click; the subtitle check that follows shows the plug-in made the edit.
				using (AnswerDialog<NoScriptEd.Plugins.DefaultFunctionParamEditDlg>(d => { }, "Cancel"))
					Click(l_Graph, l_Label, "OnDoubleClick");
				Assert.Equal("from plug-in", l_Label.Subtitle);
				l_Frame.UpdateDocFromUI();
				Assert.True(l_Pane.TargetDoc.Save(Path.Combine(l_Dir, "c.nscript")));
				// The plug-in's value must also reach the saved file's text.
				Assert.Contains("from plug-in", File.ReadAllText(Path.Combine(l_Dir, "c.nscript")));
			}
		}

		[Fact]
		public void EditCommandsActOnTheSelection()
		{
			using (MainFrame l_Frame = new MainFrame())
			{
				ScriptPane l_Pane = Find<ScriptPane>(l_Frame);
				GraphControl l_Graph = Find<GraphControl>(l_Pane);
				GraphNode l_Begin = Node(l_Graph, "BEGIN_PROGRAM"), l_End = Node(l_Graph, "END_PROGRAM");
				l_Graph.ConnectPins(l_Begin.GetPin("out"), l_End.GetPin("in"));
				l_End.Left = 350;
				// Nothing is selected yet, so aligning leaves END_PROGRAM at 350.
				l_Pane.AlignSelection(NSBoxAlign.Left);
				Assert.Equal(350, l_End.Left);
				// A rectangle from (5, 5) to (700, 700) takes in both boxes.
				SelectRect(l_Graph, new System.Drawing.Point(5, 5), new System.Drawing.Point(700, 700));
				Assert.Equal(2, l_Graph.SelectedNodes.Count);

				l_Pane.AlignSelection(NSBoxAlign.Left);
				// After left alignment, every box has the same Left.
				Assert.Single(l_Graph.Nodes.Select(n => n.Left).Distinct());

				// The copies stand 5 px from the boxes as they stand now, and only they are selected.
				l_Pane.CopySelectedItems();
				l_Pane.PasteSelectedItems();
				Assert.Equal(4, l_Graph.Nodes.Count);
				// The pasted boxes come after the two originals in Nodes, and they alone are
				// selected.
				Assert.Equal(l_Graph.Nodes.Skip(2), l_Graph.SelectedNodes);
				// Alignment placed both originals at l_End.Left, for example 350, so each copy is
				// at 355.
				Assert.All(l_Graph.SelectedNodes, n => Assert.Equal(l_End.Left + 5, n.Left));

				// The menu text includes the & mnemonic marker, and it must match exactly.
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Remove Selection").PerformClick();
				// Removal leaves the two originals, in their original order, and clears the
				// selection.
				Assert.Equal(new[] { l_Begin, l_End }, l_Graph.Nodes);
				Assert.Empty(l_Graph.SelectedNodes);

				// A copied comment pastes as a second comment.
				AnswerDialog<NoScriptEd.Dialogs.CommentEditDlg>(d => Find<TextBox>(d).Text = "note");
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Add a comment").PerformClick();
				// A click on the comment makes it the selection that is copied.
				Click(l_Graph, Node(l_Graph, "Comment"));
				l_Pane.CopySelectedItems();
				l_Pane.PasteSelectedItems();
				Assert.Equal(2, l_Graph.Nodes.Count(n => n.Subtitle == "note"));

				// Removing a wired box leaves no wire to it in the document.
				Click(l_Graph, l_End);
				l_Pane.RemoveSelectedItems();
				Assert.Null(l_Begin.GetPin("out").GetConnectedPin());
				l_Frame.UpdateDocFromUI();
				// The document's connections are checked only after UpdateDocFromUI has copied the
				// graph into it.
				Assert.Empty(l_Pane.TargetDoc.Script.Connections);

				// A rectangle over the whole canvas selects everything, so the cut must leave the
				// graph empty.
				SelectRect(l_Graph, new System.Drawing.Point(0, 0), new System.Drawing.Point(900, 900));
				l_Pane.CutSelectedItems();
				Assert.Empty(l_Graph.Nodes);
			}
		}

		[Fact]
		public void CtrlWithASelectionStillStartsConnections()
		{
			using (MainFrame l_Frame = new MainFrame())
			{
				GraphControl l_Graph = Find<GraphControl>(Find<ScriptPane>(l_Frame));
				GraphNode l_Begin = Node(l_Graph, "BEGIN_PROGRAM"), l_End = Node(l_Graph, "END_PROGRAM");
				l_End.Left = 350;
				// END_PROGRAM is selected first, so Ctrl is pressed while a selection already
				// exists.
				Click(l_Graph, l_End);
				HoldCtrl(true);
				try
				{
					System.Drawing.Point l_Out = l_Begin.GetPin("out").GetCenter(), l_In = l_End.GetPin("in").GetCenter();
					Mouse(l_Graph.Controls[0], "OnMouseDown", MouseButtons.Left, l_Out.X, l_Out.Y);
					// No move is sent: the press is on the out pin's centre and the release on the
					// in pin's centre.
					Mouse(l_Graph.Controls[0], "OnMouseUp", MouseButtons.Left, l_In.X, l_In.Y);
					// With ?., a missing link compares null with "in" and fails the assertion,
					// rather than throwing NullReferenceException.
					Assert.Equal("in", l_Begin.GetPin("out").GetConnectedPin()?.ID);
				}
				finally
				{
					// Ctrl is released even if the assertion fails, so the key state does not
					// reach the tests that follow.
					HoldCtrl(false);
				}
			}
		}

		[Fact]
		public void SelectionBecomesASubscriptThatStillRuns()
		{
			string l_Dir = DirWithLibrary();
			using (MainFrame l_Frame = new MainFrame())
			{
				ScriptPane l_Pane = Find<ScriptPane>(l_Frame);
				GraphControl l_Graph = Find<GraphControl>(l_Pane);
				Assert.True(l_Pane.TargetDoc.Script.AddReference("mylib", l_Dir));
				GraphNode l_Open = l_Pane.InstanciateAction(l_Pane.TargetDoc.Script.References[1].GetFunctionDefinition("OPEN_DATA"));
				GraphNode l_Open2 = l_Pane.InstanciateAction(l_Pane.TargetDoc.Script.References[1].GetFunctionDefinition("OPEN_DATA"));
				// The two calls are stacked at x 300, at y 300 and y 400, so one rectangle can
				// enclose them.
				l_Open.Left = l_Open2.Left = 300;
				l_Open.Top = 300;
				l_Open2.Top = 400;
				// The chain BEGIN, OPEN_DATA, OPEN_DATA, END is wired so that the subscript must
				// keep the flow connected.
				l_Graph.ConnectPins(Node(l_Graph, "BEGIN_PROGRAM").GetPin("out"), l_Open.GetPin("in"));
				l_Graph.ConnectPins(l_Open.GetPin("out"), l_Open2.GetPin("in"));
				l_Graph.ConnectPins(l_Open2.GetPin("out"), Node(l_Graph, "END_PROGRAM").GetPin("in"));
				// The rectangle extends 5 px past the outer edges of both calls.
				SelectRect(l_Graph, new System.Drawing.Point(l_Open.Left - 5, l_Open.Top - 5), new System.Drawing.Point(l_Open2.Right + 5, l_Open2.Bottom + 5));

				AnswerDialog<NoScriptEd.Dialogs.NewSubscriptDlg>(d => Find<TextBox>(d).Text = "opener");
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Create a subscript")).PerformClick();

				// The two selected calls are replaced by a single call named after the subscript.
				Assert.Contains(l_Graph.Nodes, n => n.Caption == "opener");
				Assert.DoesNotContain(l_Graph.Nodes, n => n.Caption == "OPEN_DATA");
				// The project tree is the single TreeView in Panel2 of the nested SplitContainer.
				TreeView l_Project = l_Frame.Controls.OfType<SplitContainer>().Single().Panel1.Controls.OfType<SplitContainer>().Single().Panel2.Controls.OfType<TreeView>().Single();
				Assert.Equal("opener", l_Project.Nodes[0].Nodes[0].Text);

				// A name already taken is refused with a message, and the call stays.
				NSScriptDocument l_Main = l_Pane.TargetDoc;
				GraphNode l_Call = Node(l_Graph, "opener");
				SelectRect(l_Graph, new System.Drawing.Point(l_Call.Left - 5, l_Call.Top - 5), new System.Drawing.Point(l_Call.Right + 5, l_Call.Bottom + 5));
				// The answer for the message box that follows is registered from inside the name
				// dialog's answer, so it is waiting when the refusal appears.
				AnswerDialog<NoScriptEd.Dialogs.NewSubscriptDlg>(d => { Find<TextBox>(d).Text = "opener"; AnswerDialog<Form>(m => { }, "OK", 2); });
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Create a subscript")).PerformClick();
				// Same proves the refused attempt left the existing call object in place.
				Assert.Same(l_Call, Node(l_Graph, "opener"));
				// Edit Subscript shows opener's graph, which must hold the two OPEN_DATA calls
				// moved into it.
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "Edit Subscript").PerformClick();
				Assert.Equal(2, l_Graph.Nodes.Count(n => n.Caption == "OPEN_DATA"));

				// A subscript made inside a subscript.
				GraphNode l_First = l_Graph.Nodes.First(n => n.Caption == "OPEN_DATA"), l_Last = l_Graph.Nodes.Last(n => n.Caption == "OPEN_DATA");
				SelectRect(l_Graph, new System.Drawing.Point(l_First.Left - 5, l_First.Top - 5), new System.Drawing.Point(l_Last.Right + 5, l_Last.Bottom + 5));
				AnswerDialog<NoScriptEd.Dialogs.NewSubscriptDlg>(d => Find<TextBox>(d).Text = "inner");
				l_Graph.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("Create a subscript")).PerformClick();
				Assert.Equal("inner", l_Project.Nodes[0].Nodes[0].Nodes[0].Text);
				// Sends the inner subscript's journal to inner.html, so its log can be checked
				// apart from the main log.
				l_Main.Script.Subscripts["opener"].Subscripts["inner"].Functions.Single(f => f.Name == "END_PROGRAM").GetParamFromName("journal").InitValue = "inner.html";

				l_Frame.UpdateDocFromUI();
				// l_Main is saved, because the pane now shows a subscript rather than the main
				// document.
				Assert.True(l_Main.Save(Path.Combine(l_Dir, "s.nscript")));
			}
			string l_Output;
			Assert.Equal(0, Suite.Run(l_Dir, "NSRun.exe", "s.nscript", out l_Output));
			string l_Html = File.ReadAllText(Path.Combine(l_Dir, "log.html"));
			Assert.Contains("<h1>s</h1>", l_Html);
			// The main log must show the heading s and no Disconnected text, so the wiring across
			// subscripts held.
			Assert.DoesNotContain("Disconnected", l_Html);
			Assert.Contains("<h1>inner</h1>", File.ReadAllText(Path.Combine(l_Dir, "inner.html")));
		}

		/// <summary>A library of the test's own: OPEN_DATA, the shortcut for .csv files.</summary>
		static string DirWithLibrary()
		{
			string l_Dir = Suite.NewDir();
			// The filedrop_shortcuts element maps a dropped .csv file to OPEN_DATA, with the
			// file's path going into its file parameter.
			File.WriteAllText(Path.Combine(l_Dir, "mylib.nslib"), "<nslib title='Mine'><container title='Files'>"
				+ "<function name='OPEN_DATA'><parameters><param name='file' edittype='Path'/></parameters><flow><input/><output/></flow></function>"
				+ "</container><filedrop_shortcuts><shortcut extension='.csv' function='OPEN_DATA' param='file'/></filedrop_shortcuts></nslib>");
			return l_Dir;
		}

		[Fact]
		public void DroppedFileCreatesTheLibrarysShortcutCall()
		{
			string l_Dir = DirWithLibrary();
			using (MainFrame l_Frame = new MainFrame())
			{
				ScriptPane l_Pane = Find<ScriptPane>(l_Frame);
				GraphControl l_Graph = Find<GraphControl>(l_Pane);
				Assert.True(l_Pane.TargetDoc.Script.AddReference("mylib", l_Dir));
				// Only the path is dropped, so in.csv never needs to exist.
				DataObject l_Data = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(l_Dir, "in.csv") });
				// OnDragDrop is a protected method of Control, so it is called by reflection, with
				// the drop at (100, 100) and Move as the effect.
				typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(l_Graph, new object[] { new DragEventArgs(l_Data, 0, 100, 100, DragDropEffects.Move, DragDropEffects.Move) });
				// The full path was dropped, but the subtitle shows only the file name.
				Assert.Equal("in.csv", Node(l_Graph, "OPEN_DATA").Subtitle);
			}
		}
	}

	/// <summary>The build-time plug-in of the test library's SET_LABEL: its edit dialog sets the label.</summary>
	public class NSSET_LABEL : NSIBuildtimeFunction
	{
		/// <summary>
		/// Sets the label directly and shows no window; returning true is taken as an accepted
		/// edit.
		/// </summary>
		public bool ShowEditDialog(NSFunctionCall p_Call)
		{
			p_Call.GetParamFromName("label").InitValue = "from plug-in";
			return true;
		}
	}
}
