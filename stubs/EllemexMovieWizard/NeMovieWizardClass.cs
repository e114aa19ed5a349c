// Stand-in for EllemexMovieWizard.NeMovieWizardClass of the maker's movie wizard (COM interop). Applying a template moves
// every source of the timeline back by the intro, leaves the outro's time free at the end, and, where the template has
// music and its volume is not 0, adds a theme-music track to the audio group: the intro piece, the body, the outro piece.
using System;
using System.Collections.Generic;
using NEE;

namespace EllemexMovieWizard
{
    public class NeMovieWizardClass : NeMovieWizard, INeMovieWizardEx
    {
        public INeMWTemplate LoadTemplate(string path, string options)
        {
            return new NeMWTemplateClass(path);
        }

        public void ApplyTemplate(INeMWTemplate template, NeTimeline timeline)
        {
            ApplyTemplate(template, true, true, timeline);
        }

        public void ApplyTemplate(INeMWTemplate template, bool withIntro, bool withOutro, NeTimeline timeline)
        {
            if (template == null)
            {
                throw new ArgumentNullException("template");
            }

            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }

            long intro = withIntro ? template.MetaInfo.IntroDuration : 0;
            long outro = withOutro ? template.MetaInfo.OutroDuration : 0;
            long body = timeline.Duration;
            INeTimelineGroup audioGroup = null;
            var tracks = new List<INeTimelineTrack>();
            for (int g = 0; g < timeline.GroupsCount; g++)
            {
                INeTimelineGroup group = timeline.GetGroup(g);
                if (group.Type == TLGroupType.TLGT_AUDIO && audioGroup == null)
                {
                    audioGroup = group;
                }

                INeTimelineComposition composition = group as INeTimelineComposition;
                for (int t = 0; composition != null && t < composition.VTracksCount; t++)
                {
                    INeTimelineTrack track = composition.GetVTrack(t) as INeTimelineTrack;
                    if (track != null)
                    {
                        tracks.Add(track);
                    }
                }
            }

            foreach (INeTimelineTrack track in tracks)
            {
                for (int s = 0; s < track.SourcesCount; s++)
                {
                    NeTimelineSource source = track.GetSource(s);
                    source.TimelineTime = new REFERENCE_TIME_SPAN { StartTime = source.TimelineTime.StartTime + intro, StopTime = source.TimelineTime.StopTime + intro };
                }
            }

            NeMWTemplateClass file = template as NeMWTemplateClass;
            long end = intro + body + outro;
            if (file != null && file.MusicPath != null && template.ThemeMusicVolume != 0 && end > 0)
            {
                if (audioGroup == null)
                {
                    var group = new NeTimelineGroupClass();
                    TLOutputFormat format = group.OutputFormat;
                    format.Type = TLGroupType.TLGT_AUDIO;
                    group.OutputFormat = format;
                    timeline.AddGroup(group);
                    audioGroup = group;
                }

                var music = new NeTimelineTrackClass { IsMixable = true };
                AddPiece(music, file.MusicPath, 0, intro);
                AddPiece(music, file.MusicPath, intro, end - outro);
                AddPiece(music, file.MusicPath, end - outro, end);
                ((NeTimelineGroup)audioGroup).AppendAudioTrack(music);
            }
        }

        private static void AddPiece(INeTimelineTrack track, string path, long start, long stop)
        {
            if (stop <= start)
            {
                return;
            }

            track.AddSource(new NeTimelineSourceClass
            {
                MediaName = path,
                MediaTime = new REFERENCE_TIME_SPAN { StartTime = start, StopTime = stop },
                TimelineTime = new REFERENCE_TIME_SPAN { StartTime = start, StopTime = stop }
            });
        }
    }
}
