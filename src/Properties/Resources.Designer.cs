namespace Microsoft.MSRA.MS2.LLK.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Microsoft.MSRA.MS2.LLK.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string Boder_Help_File
        {
            get { return ResourceManager.GetString("Boder_Help_File", resourceCulture); }
        }

        internal static string End_Get_scores_fail
        {
            get { return ResourceManager.GetString("End_Get_scores_fail", resourceCulture); }
        }

        internal static string End_Leisure_Mode
        {
            get { return ResourceManager.GetString("End_Leisure_Mode", resourceCulture); }
        }

        internal static string End_Main_menu
        {
            get { return ResourceManager.GetString("End_Main_menu", resourceCulture); }
        }

        internal static string End_Mission_Mode
        {
            get { return ResourceManager.GetString("End_Mission_Mode", resourceCulture); }
        }

        internal static string End_No
        {
            get { return ResourceManager.GetString("End_No", resourceCulture); }
        }

        internal static string End_Rank
        {
            get { return ResourceManager.GetString("End_Rank", resourceCulture); }
        }

        internal static string End_too_low
        {
            get { return ResourceManager.GetString("End_too_low", resourceCulture); }
        }

        internal static string End_unknown
        {
            get { return ResourceManager.GetString("End_unknown", resourceCulture); }
        }

        internal static string End_Your_score
        {
            get { return ResourceManager.GetString("End_Your_score", resourceCulture); }
        }

        internal static string EndMission_Complete
        {
            get { return ResourceManager.GetString("EndMission_Complete", resourceCulture); }
        }

        internal static string EndMission_Continue
        {
            get { return ResourceManager.GetString("EndMission_Continue", resourceCulture); }
        }

        internal static string EndMission_Mission
        {
            get { return ResourceManager.GetString("EndMission_Mission", resourceCulture); }
        }

        internal static string EndMission_Quit
        {
            get { return ResourceManager.GetString("EndMission_Quit", resourceCulture); }
        }

        internal static string EndMission_your_mission_scores
        {
            get { return ResourceManager.GetString("EndMission_your_mission_scores", resourceCulture); }
        }

        internal static string EndMission_Your_total_scores
        {
            get { return ResourceManager.GetString("EndMission_Your_total_scores", resourceCulture); }
        }

        internal static string Left_parenthesis
        {
            get { return ResourceManager.GetString("Left_parenthesis", resourceCulture); }
        }

        internal static string Option_Back_to_game
        {
            get { return ResourceManager.GetString("Option_Back_to_game", resourceCulture); }
        }

        internal static string Option_Music_Volume
        {
            get { return ResourceManager.GetString("Option_Music_Volume", resourceCulture); }
        }

        internal static string Option_Quit_Game
        {
            get { return ResourceManager.GetString("Option_Quit_Game", resourceCulture); }
        }

        internal static string Option_Restart_game
        {
            get { return ResourceManager.GetString("Option_Restart_game", resourceCulture); }
        }

        internal static string Option_Sound_Effects
        {
            get { return ResourceManager.GetString("Option_Sound_Effects", resourceCulture); }
        }

        internal static string Playing_Hint
        {
            get { return ResourceManager.GetString("Playing_Hint", resourceCulture); }
        }

        internal static string Playing_Menu
        {
            get { return ResourceManager.GetString("Playing_Menu", resourceCulture); }
        }

        internal static string Playing_Pause
        {
            get { return ResourceManager.GetString("Playing_Pause", resourceCulture); }
        }

        internal static string Playing_Resume
        {
            get { return ResourceManager.GetString("Playing_Resume", resourceCulture); }
        }

        internal static string Playing_Score_Level_Combo_timer_Life
        {
            get { return ResourceManager.GetString("Playing_Score_Level_Combo_timer_Life", resourceCulture); }
        }

        internal static string Playing_Score_Mission_Level_Combo_timer_Life
        {
            get { return ResourceManager.GetString("Playing_Score_Mission_Level_Combo_timer_Life", resourceCulture); }
        }

        internal static string Playing_Shuffle
        {
            get { return ResourceManager.GetString("Playing_Shuffle", resourceCulture); }
        }

        internal static string Right_parenthesis
        {
            get { return ResourceManager.GetString("Right_parenthesis", resourceCulture); }
        }

        internal static string Welcome_Background
        {
            get { return ResourceManager.GetString("Welcome_Background", resourceCulture); }
        }

        internal static string Welcome_Image_Pack
        {
            get { return ResourceManager.GetString("Welcome_Image_Pack", resourceCulture); }
        }

        internal static string Welcome_Leisure_Mode
        {
            get { return ResourceManager.GetString("Welcome_Leisure_Mode", resourceCulture); }
        }

        internal static string Welcome_Level
        {
            get { return ResourceManager.GetString("Welcome_Level", resourceCulture); }
        }

        internal static string Welcome_Level_Difficult
        {
            get { return ResourceManager.GetString("Welcome_Level_Difficult", resourceCulture); }
        }

        internal static string Welcome_Level_Easy
        {
            get { return ResourceManager.GetString("Welcome_Level_Easy", resourceCulture); }
        }

        internal static string Welcome_Level_Nightmare
        {
            get { return ResourceManager.GetString("Welcome_Level_Nightmare", resourceCulture); }
        }

        internal static string Welcome_Level_Normal
        {
            get { return ResourceManager.GetString("Welcome_Level_Normal", resourceCulture); }
        }

        internal static string Welcome_Mission_Mode
        {
            get { return ResourceManager.GetString("Welcome_Mission_Mode", resourceCulture); }
        }

        internal static string Welcome_Mode
        {
            get { return ResourceManager.GetString("Welcome_Mode", resourceCulture); }
        }

        internal static string Welcome_SKin_BlueSky
        {
            get { return ResourceManager.GetString("Welcome_SKin_BlueSky", resourceCulture); }
        }

        internal static string Welcome_Skin_FallenLeaves
        {
            get { return ResourceManager.GetString("Welcome_Skin_FallenLeaves", resourceCulture); }
        }

        internal static string Welcome_Skin_SeaShore
        {
            get { return ResourceManager.GetString("Welcome_Skin_SeaShore", resourceCulture); }
        }

        internal static string Welcome_Skin_Stone
        {
            get { return ResourceManager.GetString("Welcome_Skin_Stone", resourceCulture); }
        }

        internal static string Welcome_Start
        {
            get { return ResourceManager.GetString("Welcome_Start", resourceCulture); }
        }
    }
}
