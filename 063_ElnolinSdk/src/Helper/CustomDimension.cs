/*
 * Numbers the custom dimensions 1 to 19, with a second set of names that alias the index and
 * duration members for reported statistics.
 */
namespace Elnolin.Sdk.Helper
{
	public enum CustomDimension
	{
		None = 0, //must not be used since it is not assigned to implementation
		IndexPhotos = 1,
		IndexVideos = 2,
		IndexProductType = 3,
		IndexMusicTrack = 4,
		IndexPhotoAlbum = 5,
		IndexNamePerson = 6,
		IndexUserTag = 7,
		IndexSlideshow = 8,
		IndexPlaylist = 9,
		IndexPhotoproduct = 10,
		DurationLessThanTwoMinutes = 11,
		DurationBetweenTwoAndFiveMinutes = 12,
		DurationBetweenFiveAndFifteenMinutes = 13,
		DurationBetweenFifteenAndSixtyMinutes = 14,
		DurationMoreThanSixtyMinutes = 15,
		IndexPhotobook = 16,
		IndexCards = 17,
		IndexCalendars = 18,
		/// <summary>
		/// Device has no alias in the second set.
		/// </summary>
		Device = 19,

		// The names the hub's statistics (UserDataHelper) report under.
		ProductName = IndexProductType,
		/// <summary>
		/// An alias shares its target's value, so both names are equal and cast to the same number;
		/// for example, VideoCount equals IndexVideos, 2. ToString on such a value may return
		/// either name.
		/// </summary>
		PhotoCount = IndexPhotos,
		VideoCount = IndexVideos,
		MusicCount = IndexMusicTrack,
		PlaylistPersonalCount = IndexPhotoAlbum,
		PeopleInAlbumCount = IndexNamePerson,
		TagCount = IndexUserTag,
		SlideShowCount = IndexSlideshow,
		PlaylistCustomCount = IndexPlaylist,
		CollageCount = IndexPhotoproduct,
		VideoLengthlessTwoMinutes = DurationLessThanTwoMinutes,
		VideoLengthTwoToFiveMinutes = DurationBetweenTwoAndFiveMinutes,
		VideoLengthFiveToFifteenMinutes = DurationBetweenFiveAndFifteenMinutes,
		VideoLengthFifteenToSixtyMinutes = DurationBetweenFifteenAndSixtyMinutes,
		VideoLengthMoreSixtyMinutes = DurationMoreThanSixtyMinutes,
		PhotoBookCount = IndexPhotobook,
		GreetingCardCount = IndexCards,
		CalendarCount = IndexCalendars,
	};
}
