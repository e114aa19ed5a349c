/*
 * Holds a title's two edit sessions, one for the advanced movie and one for the easy movie,
 * together with the mode that selects between them, the project options and a preloaded movie
 * setting.
 */
using SelleVan.Common;
using SelleVan.MovieOption.Interface;
using SelleVan.Movie.Interface;
using SelleVan;

namespace SelleVan.Editing;

public class EditTitle
{
	private EditItem advMovie;

	private EditItem easyMovie;

	/// <summary>
	/// New titles start in express mode; the loader reads this value to decide which session to
	/// build for older project files.
	/// </summary>
	private MovieMode activeMode = MovieMode.ExpressMode;

	private TitleOptions projectOption;

	private IMovieSetting preloadSetting;

	private readonly int titleId = EditingSolution.Manager.MakeNewId();

	public int TitleId => titleId;

	public MovieMode ActiveMode
	{
		get
		{
			return activeMode;
		}
		set
		{
			activeMode = value;
		}
	}

	public EditItem AdvMovie
	{
		get
		{
			return advMovie;
		}
		set
		{
			advMovie = value;
		}
	}

	public EditItem EasyMovie
	{
		get
		{
			return easyMovie;
		}
		set
		{
			easyMovie = value;
		}
	}

	public TitleOptions ProjectOption
	{
		get
		{
			return projectOption;
		}
		set
		{
			projectOption = value;
		}
	}

	public IMovieSetting PreloadSetting
	{
		get
		{
			return preloadSetting;
		}
		set
		{
			preloadSetting = value;
		}
	}
}
