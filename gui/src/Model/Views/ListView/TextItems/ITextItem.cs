namespace gui.Model.Views.ListView.TextItems
{
	/// <summary>
	/// The text of a list cell, as SubItemText shows it.
	/// </summary>
	public interface ITextItem
	{
		string Text { get; set; }
	}
}
