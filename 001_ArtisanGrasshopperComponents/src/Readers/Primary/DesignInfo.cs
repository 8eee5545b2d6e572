/*
 * Holds a design's identifying record (name, description, tags, unique id, date) and moves it
 * between JSON, the Grasshopper file archive and a modal Eto editor. The public constructor fills
 * in a fresh GUID and today's date. FromJson starts from the blank constructor instead, so
 * MissingFields reports any key the JSON lacked. Load and Read share one rule: a key that is
 * absent or unusable leaves the current value in place. DesignInfoAttributes reads the info only
 * through the delegate it is given, draws its name and date in a caption strip added under the
 * component box, and opens the editor on a left double-click.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Eto.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ArtisanGrasshopper.Components.Readers.Primary
{
	/// <summary>
	/// Identification of a design record, stored flat next to every other field: name,
	/// description, tags, unique_id, date. Empty strings mean "not read", tags is always a list.
	/// </summary>
	public sealed class DesignInfo
	{
		/// <summary>
		/// Four-digit year, two-digit month and two-digit day. The default Date, the dialog's parse
		/// of Date and the dialog's write-back all use this format, so all three must change
		/// together.
		/// </summary>
		public const string DateFormat = "yyyy-MM-dd";

		public string Name { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;
		public List<string> Tags { get; set; } = new List<string>();
		/// <summary>
		/// Each new instance gets its own GUID, so two infos built with this constructor never
		/// share an id.
		/// </summary>
		public string UniqueId { get; set; } = Guid.NewGuid().ToString();
		public string Date { get; set; } = DateTime.Today.ToString(DateFormat);

		public DesignInfo()
		{
		}

		/// <summary>
		/// With blank set, UniqueId and Date are cleared as well, so all five fields start empty
		/// and MissingFields lists every one of them until Load fills them. With blank unset, the
		/// GUID and date from the initializers are kept.
		/// </summary>
		private DesignInfo(bool blank)
		{
			if (!blank) return;
			UniqueId = string.Empty;
			Date = string.Empty;
		}

		/// <summary>
		/// The five fields as a JSON object with clean types (string, list).
		/// </summary>
		public JObject ToJObject() => new JObject {
			["name"] = Name,
			["description"] = Description,
			["tags"] = new JArray(Tags),
			["unique_id"] = UniqueId,
			["date"] = Date
		};

		/// <summary>
		/// The info out of a json string, either flat or under an 'info' key.
		/// </summary>
		public static DesignInfo FromJson(string text)
		{
			// Returns null for null or whitespace input. JObject.Parse throws when the text is not
			// a well-formed JSON object.
			if (string.IsNullOrWhiteSpace(text)) return null;
			JObject rec = JObject.Parse(text);
			// Uses the "info" value only when it is itself an object. If "info" is absent or holds
			// a string or number, the top-level record is read as flat fields.
			rec = rec["info"] as JObject ?? rec;
			var info = new DesignInfo(true);
			info.Load(rec);
			return info;
		}

		/// <summary>
		/// The keys that were present overwrite, the others keep their value.
		/// </summary>
		public void Load(JObject record)
		{
			if (record == null) return;

			// A key holding a non-string token, such as a number or null, is ignored rather than
			// converted, so the old value stays.
			if (record["name"]?.Type == JTokenType.String) Name = record.Value<string>("name") ?? string.Empty;
			if (record["description"]?.Type == JTokenType.String) Description = record.Value<string>("description") ?? string.Empty;
			// Array elements are trimmed and blank ones dropped: ["ring", " ", "gold "] gives
			// [ring, gold]. A single string is split on commas instead. Any other token type
			// leaves Tags unchanged.
			if (record["tags"] is JArray tagsArray)
				Tags = tagsArray.Select(t => t.ToString().Trim()).Where(t => t.Length > 0).ToList();
			else if (record["tags"]?.Type == JTokenType.String)
				Tags = SplitTags(record.Value<string>("tags"));
			// A blank unique_id or date does not overwrite. This keeps the GUID and date that the
			// public constructor generated.
			if (record["unique_id"]?.Type == JTokenType.String && !string.IsNullOrWhiteSpace(record.Value<string>("unique_id")))
				UniqueId = record.Value<string>("unique_id").Trim();
			if (record["date"]?.Type == JTokenType.String && !string.IsNullOrWhiteSpace(record.Value<string>("date")))
				Date = record.Value<string>("date").Trim();
		}

		/// <summary>
		/// Same keys and order as ToJObject and MissingFields.
		/// </summary>
		public static readonly string[] Fields = { "name", "description", "tags", "unique_id", "date" };

		/// <summary>
		/// Fields not yet filled: blank strings and empty tag lists.
		/// </summary>
		public List<string> MissingFields()
		{
			// Missing names come back in Fields order, and an empty list means every field is
			// filled.
			var missing = new List<string>();
			if (string.IsNullOrWhiteSpace(Name)) missing.Add("name");
			if (string.IsNullOrWhiteSpace(Description)) missing.Add("description");
			if (Tags == null || Tags.Count == 0) missing.Add("tags");
			if (string.IsNullOrWhiteSpace(UniqueId)) missing.Add("unique_id");
			if (string.IsNullOrWhiteSpace(Date)) missing.Add("date");
			return missing;
		}

		/// <summary>
		/// Tags are joined with newlines. A tag that itself contains a newline is read back as two
		/// tags.
		/// </summary>
		public void Write(GH_IWriter writer)
		{
			writer.SetString("InfoName", Name);
			writer.SetString("InfoDescription", Description);
			writer.SetString("InfoTags", string.Join("\n", Tags));
			writer.SetString("InfoUniqueId", UniqueId);
			writer.SetString("InfoDate", Date);
		}

		public void Read(GH_IReader reader)
		{
			// One variable is reused across all five reads. Each field is assigned only when its
			// own TryGetString succeeds, so a key absent from the archive keeps the current value.
			string value = null;
			if (reader.TryGetString("InfoName", ref value)) Name = value ?? string.Empty;
			if (reader.TryGetString("InfoDescription", ref value)) Description = value ?? string.Empty;
			// RemoveEmptyEntries turns a stored empty string into an empty list rather than a list
			// holding one empty tag.
			if (reader.TryGetString("InfoTags", ref value)) Tags = (value ?? string.Empty).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			if (reader.TryGetString("InfoUniqueId", ref value) && !string.IsNullOrWhiteSpace(value)) UniqueId = value;
			if (reader.TryGetString("InfoDate", ref value) && !string.IsNullOrWhiteSpace(value)) Date = value;
		}

		/// <summary>
		/// Eto dialog to edit the five fields. Returns false when cancelled.
		/// </summary>
		public bool ShowEditDialog(string title)
		{
			var nameBox = new TextBox { Text = Name };
			var descriptionBox = new TextArea { Text = Description, Height = 90 };
			var tagsBox = new TextBox { Text = string.Join(", ", Tags), ToolTip = "Comma separated" };
			// The id box is read-only, so the New GUID button is the only way to change the id
			// inside the dialog.
			var idBox = new TextBox { Text = UniqueId, ReadOnly = true };
			var newIdButton = new Button { Text = "New GUID" };
			newIdButton.Click += (s, e) => idBox.Text = Guid.NewGuid().ToString();
			// The parse uses the current culture. On failure, date stays default(DateTime), and
			// the next line replaces that with today.
			DateTime.TryParseExact(Date, DateFormat, null, DateTimeStyles.None, out DateTime date);
			var datePicker = new DateTimePicker { Mode = DateTimePickerMode.Date, Value = date == default ? DateTime.Today : date };

			var dialog = new Dialog<bool> {
				Title = title,
				ClientSize = new Eto.Drawing.Size(460, 340),
				Resizable = true,
				Padding = 10,
				Topmost = true
			};

			var ok = new Button { Text = "OK" };
			ok.Click += (s, e) => dialog.Close(true);
			var cancel = new Button { Text = "Cancel" };
			cancel.Click += (s, e) => dialog.Close(false);
			dialog.DefaultButton = ok;
			dialog.AbortButton = cancel;

			var idRow = new DynamicLayout { Spacing = new Eto.Drawing.Size(6, 0) };
			idRow.AddRow(idBox, newIdButton);

			var content = new DynamicLayout { Spacing = new Eto.Drawing.Size(6, 6) };
			content.AddRow("Name", nameBox);
			content.AddRow("Description", descriptionBox);
			content.AddRow("Tags", tagsBox);
			content.AddRow("Unique ID", idRow);
			content.AddRow("Date", datePicker);
			content.Add(null, yscale: true); // padding that keeps the buttons docked at the bottom
			content.AddSeparateRow(null, ok, cancel);
			dialog.Content = content;

			// Cancel, the abort key or closing the window returns false, and every field is left
			// as it was.
			if (!dialog.ShowModal()) return false;

			// Name is trimmed; Description is kept verbatim, including its line breaks.
			Name = nameBox.Text?.Trim() ?? string.Empty;
			Description = descriptionBox.Text ?? string.Empty;
			Tags = SplitTags(tagsBox.Text);
			// An empty id box cannot normally occur because the box is read-only, but it would
			// still get a fresh GUID.
			UniqueId = string.IsNullOrWhiteSpace(idBox.Text) ? Guid.NewGuid().ToString() : idBox.Text;
			Date = (datePicker.Value ?? DateTime.Today).ToString(DateFormat);
			return true;
		}

		/// <summary>
		/// Null text gives an empty list. "a, ,b," gives [a, b].
		/// </summary>
		private static List<string> SplitTags(string text) => (text ?? string.Empty).Split(',').Select(t => t.Trim()).Where(t => t.Length > 0).ToList();
	}

	/// <summary>
	/// Canvas display for a component carrying a design info: a caption under the box shows
	/// the info name and date.
	/// </summary>
	public class DesignInfoAttributes : GH_ComponentAttributes
	{
		/// <summary>
		/// The caption is 34 units tall: a 17-unit bold name row, with the date row taking 34 - 3 -
		/// 17 = 14 units.
		/// </summary>
		private const int CaptionHeight = 34;
		private const int NameRowHeight = 17;
		private const int Margin = 3;
		/// <summary>
		/// Called on every repaint, so the caption always shows the owner's current info. It may
		/// return null.
		/// </summary>
		private readonly Func<DesignInfo> _shown;
		private readonly Action _edit;
		private RectangleF _caption;

		public DesignInfoAttributes(GH_Component owner, Func<DesignInfo> shown, Action edit) : base(owner)
		{
			_shown = shown;
			_edit = edit;
		}

		/// <summary>
		/// Stack the caption under the base layout.
		/// </summary>
		protected override void Layout()
		{
			// The base layout runs first so the caption can be placed under the finished box. For
			// example, a base box at (0,0) measuring 100 by 60 grows to a height of 94, and the
			// caption becomes (3, 60, 94, 31).
			base.Layout();
			RectangleF b = Bounds;
			Bounds = new RectangleF(b.X, b.Y, b.Width, b.Height + CaptionHeight);
			_caption = new RectangleF(b.X + Margin, b.Bottom, b.Width - 2 * Margin, CaptionHeight - Margin);
		}

		protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
		{
			base.Render(canvas, graphics, channel);
			// Drawing only during the wires pass paints the caption once per frame.
			if (channel != GH_CanvasChannel.Wires) return;
			// Below half zoom the text would be illegible, so it is skipped.
			if (canvas.Viewport.Zoom < 0.5f) return;
			DesignInfo info = _shown();
			string name = info?.Name;
			string date = info?.Date ?? string.Empty;
			// A null info or a blank name shows "(no name)", and the date row is left empty.
			if (string.IsNullOrWhiteSpace(name)) name = "(no name)";
			using (var sf = new StringFormat { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisWord })
			using (var brush = new SolidBrush(Color.FromArgb(Owner.Locked ? 110 : 40, 40, 40)))
			{
				sf.FormatFlags |= StringFormatFlags.NoWrap;
				var nameRect = new RectangleF(_caption.X, _caption.Y, _caption.Width, NameRowHeight);
				var dateRect = new RectangleF(_caption.X, _caption.Y + NameRowHeight, _caption.Width, _caption.Height - NameRowHeight);
				graphics.DrawString(name, GH_FontServer.StandardBold, brush, nameRect, sf);
				graphics.DrawString(date, GH_FontServer.Small, brush, dateRect, sf);
			}
		}

		/// <summary>
		/// Left double-click on the component opens the editor.
		/// </summary>
		public override GH_ObjectResponse RespondToMouseDoubleClick(GH_Canvas sender, GH_CanvasMouseEvent e)
		{
			// Bounds already includes the caption strip after Layout, so double-clicking the
			// caption also opens the editor.
			if (e.Button == System.Windows.Forms.MouseButtons.Left && Bounds.Contains(e.CanvasLocation))
			{
				_edit();
				return GH_ObjectResponse.Handled;
			}
			return base.RespondToMouseDoubleClick(sender, e);
		}
	}
}
