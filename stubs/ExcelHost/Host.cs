// Stand-in for Excel as the program that loads the add-in. It does Excel's part and no more: it
// opens a workbook (an .xlsx file, or a new book in a folder), loads the add-in as Excel does
// (start-up, the ribbon created and its Load raised), then takes one action a line: select a cell,
// put text into a cell, click a ribbon button, type into a box, pick a drop-down item, tick a check
// box, click a group's dialog launcher, call an automation method, print cells or the ribbon, press
// a button of the dialog that is open, save, quit. Dialogs are the add-in's own WinForms.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ExcelStub;
using Microsoft.Office.Tools.Ribbon;
using Excel = Microsoft.Office.Interop.Excel;

namespace ExcelHost
{
    public class Host : IServiceProvider
    {
        public readonly ExcelApplication Application = new ExcelApplication();
        public readonly SequenceMaker.ThisAddIn AddIn;
        public readonly RibbonBase Ribbon;
        /// <summary>Actions on the dialogs to come, in order ("press OK", "enter NAME TEXT", "fill ROW COLUMN TEXT").</summary>
        public readonly ConcurrentQueue<string> Presses = new ConcurrentQueue<string>();
        /// <summary>What each dialog said when it was answered.</summary>
        public readonly List<string> Dialogs = new List<string>();
        private readonly Dictionary<string, object> objects = new Dictionary<string, object>();
        private readonly System.Windows.Forms.Timer dialogTimer = new System.Windows.Forms.Timer { Interval = 50 };
        private readonly HashSet<Form> known = new HashSet<Form>();
        /// <summary>The host started last: only it answers dialogs.</summary>
        private static Host current;

        public Host(string workbook, int languageId = 1033, ConcurrentQueue<string> presses = null)
        {
            Presses = presses ?? Presses;
            // Dialogs are answered from the start: the add-in may show one while the book opens.
            current = this;
            dialogTimer.Tick += (s, e) => { if (current == this) AnswerDialog(); else dialogTimer.Stop(); };
            dialogTimer.Start();
            // The add-in reads the program folders from the Windows variable Path, ';'-separated.
            Environment.SetEnvironmentVariable("Path", Environment.GetEnvironmentVariable("PATH").Replace(':', ';'));
            Application.UILanguageId = languageId;
            Application.Macros["Concat"] = args => string.Join("", args.Select(a => System.Convert.ToString(a, CultureInfo.InvariantCulture)));
            Application.Macros["Twice"] = args => System.Convert.ToDouble(args[0], CultureInfo.InvariantCulture) * 2;
            SettingsStore.Install(typeof(SequenceMaker.ThisAddIn).Assembly.GetType("SequenceMaker.Properties.Settings"));
            AddIn = new SequenceMaker.ThisAddIn(new Microsoft.Office.Tools.Excel.ApplicationFactoryImpl(), this);
            AddIn.Start();
            Ribbon = AddIn.Ribbons[0];
            Application.Open(workbook);
        }

        public object GetService(Type serviceType) { return serviceType == typeof(Excel.Application) ? Application : null; }

        /// <summary>The open forms the add-in shows (message boxes among them).</summary>
        public Form[] OpenDialogs { get { return System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && !known.Contains(f)).ToArray(); } }

        /// <summary>Marks a modeless window (such as the command monitor) as one no press goes to.</summary>
        public void Keep(Form form) { known.Add(form); }

        /// <summary>
        /// Carries out the queued dialog actions on the modal dialog that is open: "press BUTTON"
        /// clicks a button (closing the dialog), "enter NAME TEXT" types into a box or ticks a check
        /// box, "fill ROW COLUMN TEXT" types into a grid cell.
        /// </summary>
        private void AnswerDialog()
        {
            Form form = OpenDialogs.LastOrDefault(f => f.Modal);
            string action;
            while (form != null && Presses.TryDequeue(out action))
            {
                string[] words = action.Split(new[] { ' ' }, 3);
                if (words[0] == "enter")
                {
                    // "parent.child" names a control inside another; "FileName" is a file dialog's name box.
                    Control control = form;
                    foreach (string part in words[1].Split('.')) control = Controls(control).FirstOrDefault(c => c.Name == part)
                        ?? (part == "FileName" ? Controls(control).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown) : null);
                    string value = words.Length > 2 ? words[2] : "";
                    if (control is CheckBox) ((CheckBox)control).Checked = value == "on";
                    else if (control is TabControl) ((TabControl)control).SelectedTab = ((TabControl)control).TabPages.Cast<TabPage>().First(t => t.Text == value);
                    else if (control is ComboBox && ((ComboBox)control).DropDownStyle == ComboBoxStyle.DropDownList) ((ComboBox)control).SelectedItem = ((ComboBox)control).Items.Cast<object>().First(i => i.ToString() == value);
                    else control.Text = value;
                    continue;
                }
                if (words[0] == "fill")
                {
                    string[] cell = action.Split(new[] { ' ' }, 4);
                    Controls(form).OfType<DataGridView>().First().Rows[int.Parse(cell[1])].Cells[int.Parse(cell[2])].Value = cell.Length > 3 ? cell[3] : "";
                    continue;
                }
                string press = action.Substring(words[0].Length).Trim();
                // Mono's message box draws its text itself and keeps it in a field.
                FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                string text = form.Text + ": " + (message != null ? (string)message.GetValue(form) : form is SequenceMaker.ImageBoxForm || form.Name == "Form_Input" ? string.Join(" ", Controls(form).OfType<Label>().Select(c => c.Text)) : "");
                text = text.Replace("\r", "").Replace("\n", " ").Trim();
                Dialogs.Add(text);
                Console.WriteLine("dialog " + text + " -> " + press);
                Button button = Controls(form).OfType<Button>().FirstOrDefault(b => string.Equals(b.Text.Replace("&", ""), press, StringComparison.OrdinalIgnoreCase));
                // Clicked after this tick: a click that opens another dialog must not hold the timer.
                if (button != null) form.BeginInvoke((Action)button.PerformClick);
                else form.DialogResult = press.Equals("OK", StringComparison.OrdinalIgnoreCase) ? DialogResult.OK : DialogResult.Cancel;
                break;
            }
        }

        private static IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in Controls(c)) yield return child;
            }
        }

        public object Field(string name)
        {
            FieldInfo field = Ribbon.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field == null) throw new ArgumentException("no control " + name);
            return field.GetValue(Ribbon);
        }

        public RibbonControlImpl Control(string name) { return (RibbonControlImpl)Field(name); }

        /// <summary>Carries out one action line and returns what it prints.</summary>
        public string Do(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string rest = line.Trim().Substring(words[0].Length).Trim();
            string arg = words.Length > 1 ? words[1] : "";
            string text = words.Length > 2 ? words[2] : "";
            switch (words[0])
            {
                case "select": Application.Select(arg); return "";
                case "put": ((Excel.Range)Application.Range[arg]).Value2 = text == "" ? null : text; return "";
                case "click": Control(arg).PerformClick(); return "";
                case "type": Control(arg).PerformTextChange(text); return "";
                case "pick":
                    RibbonControlImpl dd = Control(arg);
                    int index = dd.Items.ToList().FindIndex(i => i.Label == text);
                    if (index < 0) throw new ArgumentException("no item " + text);
                    // An item picked in a combo box becomes its text, as in Office.
                    if (dd.Kind == "ComboBox") dd.PerformTextChange(text);
                    else dd.PerformSelect(index);
                    return "";
                case "tick":
                    RibbonControlImpl box = Control(arg);
                    if (box.Checked != (text == "on")) box.PerformClick();
                    return "";
                case "launch": Control(arg).PerformDialogLauncherClick(); return "";
                case "press":
                case "enter":
                case "fill": Presses.Enqueue(line.Trim()); return "";
                case "call": return Call(rest);
                case "set": return SetProperty(arg, text);
                case "show": return Show(arg);
                case "ribbon": return RibbonText();
                case "save": ((Workbook)Application.ActiveWorkbook).SaveAs(arg); return "";
                case "sleep": Thread.Sleep(int.Parse(arg)); return "";
                case "quit": AddIn.Stop(); return "";
                default: throw new ArgumentException("unknown action " + words[0]);
            }
        }

        /// <summary>Values of the cells of a range, one row a line, tab separated.</summary>
        public string Show(string address)
        {
            ExcelStub.Range range = (ExcelStub.Range)Application.Range[address];
            var sb = new StringBuilder();
            foreach (var row in range.Cells.Rows())
            {
                sb.AppendLine(string.Join("\t", row.Cells(1, range.Cells.ColumnCount()).Select(ExcelStub.Range.Format)));
            }
            return sb.ToString();
        }

        public string RibbonText()
        {
            var sb = new StringBuilder();
            foreach (RibbonTab tab in Ribbon.Tabs)
            {
                sb.AppendLine("tab " + tab.Label);
                foreach (RibbonControlImpl group in tab.Groups)
                {
                    sb.AppendLine(string.Format("group {0} {1} {2}", group.Name, group.Visible ? "visible" : "hidden", group.Label));
                    if (group.Visible) Describe(group, sb, "  ");
                }
            }
            return sb.ToString();
        }

        private static void Describe(RibbonControlImpl parent, StringBuilder sb, string indent)
        {
            foreach (RibbonControlImpl c in parent.Children)
            {
                if (!c.Visible) continue;
                string value = c.Kind == "EditBox" || c.Kind == "ComboBox" ? " = " + c.Text : c.Kind == "CheckBox" ? " = " + (c.Checked ? "on" : "off")
                    : c.Kind == "DropDown" ? " = " + (c.SelectedItem == null ? "" : c.SelectedItem.Label) : "";
                sb.AppendLine(indent + c.Name + ": " + c.Label + value);
                if (c.Kind == "Box") Describe(c, sb, indent + "  ");
            }
        }

        /// <summary>
        /// Calls an automation method as a macro does through Application.COMAddIns("SequenceMaker").Object.
        /// Arguments are numbers, "text", or the name of an object kept from an earlier call.
        /// </summary>
        public string Call(string line)
        {
            string[] parts = SplitArgs(line);
            object automation = AddIn.ComAddInObject;
            string name = parts[0];
            string keep = null;
            int arrow = Array.IndexOf(parts, "->");
            if (arrow > 0) { keep = parts[arrow + 1]; parts = parts.Take(arrow).ToArray(); }
            int given = parts.Length - 1;
            MethodInfo method = automation.GetType().GetMethods().First(m => m.Name == name && m.GetParameters().Length >= given
                && m.GetParameters().Count(p => !p.IsOptional) <= given);
            ParameterInfo[] ps = method.GetParameters();
            object[] args = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) args[i] = i < given ? Convert(parts[i + 1], ps[i].ParameterType) : ps[i].DefaultValue;
            object result = method.Invoke(automation, args);
            var sb = new StringBuilder();
            sb.Append(name + " = " + Format(result));
            for (int i = 0; i < given; i++)
            {
                if (ps[i].ParameterType.IsByRef)
                {
                    sb.Append("; " + ps[i].Name + " = " + Format(args[i]));
                    if (objects.ContainsKey(parts[i + 1])) objects[parts[i + 1]] = args[i];
                }
            }
            if (keep != null) objects[keep] = result;
            return sb.ToString();
        }

        /// <summary>An object kept from a call.</summary>
        public object Object(string name) { return objects[name]; }

        /// <summary>Sets a property of a kept object: set name.Property value.</summary>
        public string SetProperty(string target, string value)
        {
            string[] p = target.Split('.');
            object o = objects[p[0]];
            PropertyInfo prop = o.GetType().GetProperty(p[1]);
            prop.SetValue(o, Convert(value, prop.PropertyType));
            return "";
        }

        private object Convert(string text, Type type)
        {
            if (type.IsByRef) type = type.GetElementType();
            if (objects.ContainsKey(text)) return objects[text];
            text = text.Trim('"');
            if (type == typeof(object)) return text;
            // A byte array as hex pairs, "56 4F 0A" or 56-4F-0A.
            if (type == typeof(byte[])) return text.Split(new[] { ' ', '-' }, StringSplitOptions.RemoveEmptyEntries).Select(h => System.Convert.ToByte(h, 16)).ToArray();
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Format(object value)
        {
            if (value == null) return "null";
            if (value is string[]) return "[" + string.Join(", ", (string[])value) + "]";
            if (value is byte[]) return BitConverter.ToString((byte[])value);
            if (value.GetType().Namespace == "SequenceMaker")
            {
                return value.GetType().Name + " {" + string.Join(", ", value.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => p.Name + "=" + FormatValue(p.GetValue(value)))) + "}";
            }
            return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string FormatValue(object v)
        {
            if (v is System.Collections.ICollection && !(v is string)) return "(" + ((System.Collections.ICollection)v).Count + ")";
            return v == null ? "null" : System.Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        private static string[] SplitArgs(string line)
        {
            var list = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in line)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == ' ' && !quoted) { if (current.Length > 0) list.Add(current.ToString()); current.Clear(); }
                else current.Append(ch);
            }
            if (current.Length > 0) list.Add(current.ToString());
            return list.ToArray();
        }

        /// <summary>
        /// ExcelHost BOOK.xlsx|FOLDER [--lang ID]: actions from standard input, one a line. A line
        /// starting with "&amp;" is not waited for (to click Stop during a run).
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: ExcelHost BOOK.xlsx|FOLDER [--lang ID]");
                return 2;
            }
            int lang = args.Length > 2 && args[1] == "--lang" ? int.Parse(args[2]) : 1033;
            Machine.SetUp(Environment.CurrentDirectory);
            var context = new ApplicationContext();
            var ui = new System.Windows.Forms.Control();
            ui.CreateControl();
            var presses = new ConcurrentQueue<string>();
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string first = line.Trim().Split(' ')[0];
                    if (first == "press" || first == "enter" || first == "fill") presses.Enqueue(line.Trim());
                    else lines.Add(line);
                }
                lines.Add("quit");
            }) { IsBackground = true }.Start();
            Host host = new Host(args[0], lang, presses);
            new Thread(() =>
            {
                foreach (string raw in lines.GetConsumingEnumerable())
                {
                    string line = raw.Trim();
                    if (line == "" || line.StartsWith("//")) continue;
                    bool wait = !line.StartsWith("&");
                    line = line.TrimStart('&').Trim();
                    if (line.StartsWith("sleep ")) { Thread.Sleep(int.Parse(line.Substring(6))); continue; }
                    var done = new ManualResetEventSlim();
                    ui.BeginInvoke((Action)(() =>
                    {
                        try { string output = host.Do(line); if (output != "") Console.Write(output.EndsWith("\n") ? output : output + "\n"); }
                        catch (Exception ex) { Console.WriteLine("error " + (ex is TargetInvocationException ? ex.InnerException : ex).Message); }
                        finally { done.Set(); }
                    }));
                    if (wait) done.Wait();
                    if (line == "quit") { ui.BeginInvoke((Action)context.ExitThread); break; }
                }
            }) { IsBackground = true }.Start();
            System.Windows.Forms.Application.Run(context);
            return 0;
        }
    }
}
