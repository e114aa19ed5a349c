/*
 * Bundles one editing session's movie, media library, movie settings and undo history behind plain
 * get/set properties, plus an id taken from the editing manager when the object is constructed.
 * Nothing here validates or links these parts; callers assign each one.
 */
using SelleVan.Assets.Interface;
using SelleVan.MovieOption.Interface;
using SelleVan.Editing.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;
using SelleVan;

namespace SelleVan.Editing;

public class EditItem : IEditItem
{
	private IMovie movie;

	private ILibrary library;

	private IMovieSetting movieSetting;

	private History history;

	private readonly int editId = EditingSolution.Manager.MakeNewId();

	public int EditId => editId;

	public IMovie Movie
	{
		get
		{
			return movie;
		}
		set
		{
			movie = value;
		}
	}

	public ILibrary Library
	{
		get
		{
			return library;
		}
		set
		{
			library = value;
		}
	}

	public IMovieSetting Setting
	{
		get
		{
			return movieSetting;
		}
		set
		{
			_ = movieSetting;
			movieSetting = value;
		}
	}

	public History History
	{
		get
		{
			return history;
		}
		set
		{
			history = value;
		}
	}
}
