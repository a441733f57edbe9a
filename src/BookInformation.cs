/*
 * A book's id, its pages in order, and the page currently shown.
 */
using System;

[Serializable]
public class BookInformation
{
	public int id;
	public PageInformation[] pages;
	private PageInformation currentPage;

	public PageInformation CurrentPage {
		get {
			return currentPage;
		}
		set {
			currentPage = value;
		}
	}
}
