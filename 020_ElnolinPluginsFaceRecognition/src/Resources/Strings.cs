using Elnolin.Sdk.Resources;

namespace Elnolin.Plugins.FaceRecognition.Resources
{
    internal static class Strings
    {
        public static string IDS_PLUGIN_FACES_ADDTO_GROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADDTO_GROUP");
            }
        }

        public static string IDS_PLUGIN_FACES_ADDTO_GROUP_MANY
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADDTO_GROUP_MANY");
            }
        }

        public static string IDS_PLUGIN_FACES_ADD_ONE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ADD_ONE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_CREATEGROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP");
            }
        }

        public static string IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP_DEFAULTNAME");
            }
        }

        public static string IDS_PLUGIN_FACES_CREATEGROUP_EXIST
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_CREATEGROUP_EXIST");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_GROUP
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_GROUP");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_GROUP_QUESTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_GROUP_QUESTION");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_DELETE_PERSONS
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_DELETE_PERSONS");
            }
        }

        public static string IDS_PLUGIN_FACES_FACES
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_FACES");
            }
        }

        public static string IDS_PLUGIN_FACES_NOTPERSONFACE
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_NOTPERSONFACE");
            }
        }

        public static string IDS_PLUGIN_FACES_ONE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_ONE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_PERSONS_ADD_COUNT
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_PERSONS_ADD_COUNT");
            }
        }

        public static string IDS_PLUGIN_FACES_PERSONS_COUNT
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_PERSONS_COUNT");
            }
        }

        public static string IDS_PLUGIN_FACES_REMOVE_PERSON
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_REMOVE_PERSON");
            }
        }

        public static string IDS_PLUGIN_FACES_REMOVE_PERSON_QUESTION
        {
            get
            {
                return StringLoader.LoadString("IDS_PLUGIN_FACES_REMOVE_PERSON_QUESTION");
            }
        }
    }
}
