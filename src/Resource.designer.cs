#pragma warning disable 1591

namespace TelbeRel {
	
	
	/// <summary>
	/// Wrapper class for the R class that resides in the assembly.
	/// The purpose of the wrapper is to centralize the R class and make it available to .NET languages.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.2.0.155")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		private Resource() {
		}
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		public class Raw {
			
			// aapt resource value: 0x7f0f0000
			public const int checkout = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int new_merged_clock_in = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int new_merged_clock_out = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int report_submitted_successfully = 2131689475;
			
			static Raw() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public class Plurals {
			
			// aapt resource value: 0x7f0e0000
			public const int mtrl_badge_content_description = 2131623936;
			
			static Plurals() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Plurals() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f100000
			public const int abc_action_bar_home_description = 2131755008;
			
			// aapt resource value: 0x7f100001
			public const int abc_action_bar_up_description = 2131755009;
			
			// aapt resource value: 0x7f100002
			public const int abc_action_menu_overflow_description = 2131755010;
			
			// aapt resource value: 0x7f100003
			public const int abc_action_mode_done = 2131755011;
			
			// aapt resource value: 0x7f100005
			public const int abc_activitychooserview_choose_application = 2131755013;
			
			// aapt resource value: 0x7f100004
			public const int abc_activity_chooser_view_see_all = 2131755012;
			
			// aapt resource value: 0x7f100006
			public const int abc_capital_off = 2131755014;
			
			// aapt resource value: 0x7f100007
			public const int abc_capital_on = 2131755015;
			
			// aapt resource value: 0x7f100008
			public const int abc_menu_alt_shortcut_label = 2131755016;
			
			// aapt resource value: 0x7f100009
			public const int abc_menu_ctrl_shortcut_label = 2131755017;
			
			// aapt resource value: 0x7f10000a
			public const int abc_menu_delete_shortcut_label = 2131755018;
			
			// aapt resource value: 0x7f10000b
			public const int abc_menu_enter_shortcut_label = 2131755019;
			
			// aapt resource value: 0x7f10000c
			public const int abc_menu_function_shortcut_label = 2131755020;
			
			// aapt resource value: 0x7f10000d
			public const int abc_menu_meta_shortcut_label = 2131755021;
			
			// aapt resource value: 0x7f10000e
			public const int abc_menu_shift_shortcut_label = 2131755022;
			
			// aapt resource value: 0x7f10000f
			public const int abc_menu_space_shortcut_label = 2131755023;
			
			// aapt resource value: 0x7f100010
			public const int abc_menu_sym_shortcut_label = 2131755024;
			
			// aapt resource value: 0x7f100011
			public const int abc_prepend_shortcut_label = 2131755025;
			
			// aapt resource value: 0x7f100013
			public const int abc_searchview_description_clear = 2131755027;
			
			// aapt resource value: 0x7f100014
			public const int abc_searchview_description_query = 2131755028;
			
			// aapt resource value: 0x7f100015
			public const int abc_searchview_description_search = 2131755029;
			
			// aapt resource value: 0x7f100016
			public const int abc_searchview_description_submit = 2131755030;
			
			// aapt resource value: 0x7f100017
			public const int abc_searchview_description_voice = 2131755031;
			
			// aapt resource value: 0x7f100012
			public const int abc_search_hint = 2131755026;
			
			// aapt resource value: 0x7f100018
			public const int abc_shareactionprovider_share_with = 2131755032;
			
			// aapt resource value: 0x7f100019
			public const int abc_shareactionprovider_share_with_application = 2131755033;
			
			// aapt resource value: 0x7f10001a
			public const int abc_toolbar_collapse_description = 2131755034;
			
			// aapt resource value: 0x7f10001b
			public const int action_settings = 2131755035;
			
			// aapt resource value: 0x7f10001c
			public const int add_geofences = 2131755036;
			
			// aapt resource value: 0x7f10001d
			public const int app_name = 2131755037;
			
			// aapt resource value: 0x7f10001e
			public const int appbar_scrolling_view_behavior = 2131755038;
			
			// aapt resource value: 0x7f10001f
			public const int bottom_sheet_behavior = 2131755039;
			
			// aapt resource value: 0x7f100020
			public const int button_back_to_main_activity = 2131755040;
			
			// aapt resource value: 0x7f100021
			public const int button_write_new_tag = 2131755041;
			
			// aapt resource value: 0x7f100022
			public const int button_write_nfc_tag = 2131755042;
			
			// aapt resource value: 0x7f100023
			public const int cancel = 2131755043;
			
			// aapt resource value: 0x7f100024
			public const int channel_description = 2131755044;
			
			// aapt resource value: 0x7f100025
			public const int channel_name = 2131755045;
			
			// aapt resource value: 0x7f100026
			public const int character_counter_content_description = 2131755046;
			
			// aapt resource value: 0x7f100027
			public const int character_counter_overflowed_content_description = 2131755047;
			
			// aapt resource value: 0x7f100028
			public const int character_counter_pattern = 2131755048;
			
			// aapt resource value: 0x7f100029
			public const int chip_text = 2131755049;
			
			// aapt resource value: 0x7f10002a
			public const int clear_text_end_icon_content_description = 2131755050;
			
			// aapt resource value: 0x7f10002b
			public const int common_google_play_services_enable_button = 2131755051;
			
			// aapt resource value: 0x7f10002c
			public const int common_google_play_services_enable_text = 2131755052;
			
			// aapt resource value: 0x7f10002d
			public const int common_google_play_services_enable_title = 2131755053;
			
			// aapt resource value: 0x7f10002e
			public const int common_google_play_services_install_button = 2131755054;
			
			// aapt resource value: 0x7f10002f
			public const int common_google_play_services_install_text = 2131755055;
			
			// aapt resource value: 0x7f100030
			public const int common_google_play_services_install_title = 2131755056;
			
			// aapt resource value: 0x7f100031
			public const int common_google_play_services_notification_channel_name = 2131755057;
			
			// aapt resource value: 0x7f100032
			public const int common_google_play_services_notification_ticker = 2131755058;
			
			// aapt resource value: 0x7f100033
			public const int common_google_play_services_unknown_issue = 2131755059;
			
			// aapt resource value: 0x7f100034
			public const int common_google_play_services_unsupported_text = 2131755060;
			
			// aapt resource value: 0x7f100035
			public const int common_google_play_services_update_button = 2131755061;
			
			// aapt resource value: 0x7f100036
			public const int common_google_play_services_update_text = 2131755062;
			
			// aapt resource value: 0x7f100037
			public const int common_google_play_services_update_title = 2131755063;
			
			// aapt resource value: 0x7f100038
			public const int common_google_play_services_updating_text = 2131755064;
			
			// aapt resource value: 0x7f100039
			public const int common_google_play_services_wear_update_text = 2131755065;
			
			// aapt resource value: 0x7f10003a
			public const int common_open_on_phone = 2131755066;
			
			// aapt resource value: 0x7f10003b
			public const int common_signin_button_text = 2131755067;
			
			// aapt resource value: 0x7f10003c
			public const int common_signin_button_text_long = 2131755068;
			
			// aapt resource value: 0x7f10003d
			public const int copy_toast_msg = 2131755069;
			
			// aapt resource value: 0x7f10003e
			public const int error_icon_content_description = 2131755070;
			
			// aapt resource value: 0x7f10003f
			public const int exposed_dropdown_menu_content_description = 2131755071;
			
			// aapt resource value: 0x7f100040
			public const int fab_transformation_scrim_behavior = 2131755072;
			
			// aapt resource value: 0x7f100041
			public const int fab_transformation_sheet_behavior = 2131755073;
			
			// aapt resource value: 0x7f100042
			public const int fallback_menu_item_copy_link = 2131755074;
			
			// aapt resource value: 0x7f100043
			public const int fallback_menu_item_open_in_browser = 2131755075;
			
			// aapt resource value: 0x7f100044
			public const int fallback_menu_item_share_link = 2131755076;
			
			// aapt resource value: 0x7f100045
			public const int fcm_fallback_notification_channel_label = 2131755077;
			
			// aapt resource value: 0x7f100046
			public const int geofence_not_available = 2131755078;
			
			// aapt resource value: 0x7f100047
			public const int geofence_too_many_geofences = 2131755079;
			
			// aapt resource value: 0x7f100048
			public const int geofence_too_many_pending_intents = 2131755080;
			
			// aapt resource value: 0x7f100049
			public const int geofence_transition_entered = 2131755081;
			
			// aapt resource value: 0x7f10004a
			public const int geofence_transition_exited = 2131755082;
			
			// aapt resource value: 0x7f10004b
			public const int geofence_transition_invalid_type = 2131755083;
			
			// aapt resource value: 0x7f10004c
			public const int geofence_transition_notification_text = 2131755084;
			
			// aapt resource value: 0x7f10004d
			public const int geofences_added = 2131755085;
			
			// aapt resource value: 0x7f10004e
			public const int geofences_removed = 2131755086;
			
			// aapt resource value: 0x7f10004f
			public const int go_to_settings = 2131755087;
			
			// aapt resource value: 0x7f100050
			public const int hide_bottom_view_on_scroll_behavior = 2131755088;
			
			// aapt resource value: 0x7f100051
			public const int icon_content_description = 2131755089;
			
			// aapt resource value: 0x7f100052
			public const int insufficient_permissions = 2131755090;
			
			// aapt resource value: 0x7f100053
			public const int launch_activity = 2131755091;
			
			// aapt resource value: 0x7f100054
			public const int location_updated = 2131755092;
			
			// aapt resource value: 0x7f100055
			public const int mtrl_badge_numberless_content_description = 2131755093;
			
			// aapt resource value: 0x7f100056
			public const int mtrl_chip_close_icon_content_description = 2131755094;
			
			// aapt resource value: 0x7f100057
			public const int mtrl_exceed_max_badge_number_suffix = 2131755095;
			
			// aapt resource value: 0x7f100058
			public const int mtrl_picker_a11y_next_month = 2131755096;
			
			// aapt resource value: 0x7f100059
			public const int mtrl_picker_a11y_prev_month = 2131755097;
			
			// aapt resource value: 0x7f10005a
			public const int mtrl_picker_announce_current_selection = 2131755098;
			
			// aapt resource value: 0x7f10005b
			public const int mtrl_picker_cancel = 2131755099;
			
			// aapt resource value: 0x7f10005c
			public const int mtrl_picker_confirm = 2131755100;
			
			// aapt resource value: 0x7f10005d
			public const int mtrl_picker_date_header_selected = 2131755101;
			
			// aapt resource value: 0x7f10005e
			public const int mtrl_picker_date_header_title = 2131755102;
			
			// aapt resource value: 0x7f10005f
			public const int mtrl_picker_date_header_unselected = 2131755103;
			
			// aapt resource value: 0x7f100060
			public const int mtrl_picker_day_of_week_column_header = 2131755104;
			
			// aapt resource value: 0x7f100061
			public const int mtrl_picker_invalid_format = 2131755105;
			
			// aapt resource value: 0x7f100062
			public const int mtrl_picker_invalid_format_example = 2131755106;
			
			// aapt resource value: 0x7f100063
			public const int mtrl_picker_invalid_format_use = 2131755107;
			
			// aapt resource value: 0x7f100064
			public const int mtrl_picker_invalid_range = 2131755108;
			
			// aapt resource value: 0x7f100065
			public const int mtrl_picker_navigate_to_year_description = 2131755109;
			
			// aapt resource value: 0x7f100066
			public const int mtrl_picker_out_of_range = 2131755110;
			
			// aapt resource value: 0x7f100067
			public const int mtrl_picker_range_header_only_end_selected = 2131755111;
			
			// aapt resource value: 0x7f100068
			public const int mtrl_picker_range_header_only_start_selected = 2131755112;
			
			// aapt resource value: 0x7f100069
			public const int mtrl_picker_range_header_selected = 2131755113;
			
			// aapt resource value: 0x7f10006a
			public const int mtrl_picker_range_header_title = 2131755114;
			
			// aapt resource value: 0x7f10006b
			public const int mtrl_picker_range_header_unselected = 2131755115;
			
			// aapt resource value: 0x7f10006c
			public const int mtrl_picker_save = 2131755116;
			
			// aapt resource value: 0x7f10006d
			public const int mtrl_picker_text_input_date_hint = 2131755117;
			
			// aapt resource value: 0x7f10006e
			public const int mtrl_picker_text_input_date_range_end_hint = 2131755118;
			
			// aapt resource value: 0x7f10006f
			public const int mtrl_picker_text_input_date_range_start_hint = 2131755119;
			
			// aapt resource value: 0x7f100070
			public const int mtrl_picker_text_input_day_abbr = 2131755120;
			
			// aapt resource value: 0x7f100071
			public const int mtrl_picker_text_input_month_abbr = 2131755121;
			
			// aapt resource value: 0x7f100072
			public const int mtrl_picker_text_input_year_abbr = 2131755122;
			
			// aapt resource value: 0x7f100073
			public const int mtrl_picker_toggle_to_calendar_input_mode = 2131755123;
			
			// aapt resource value: 0x7f100074
			public const int mtrl_picker_toggle_to_day_selection = 2131755124;
			
			// aapt resource value: 0x7f100075
			public const int mtrl_picker_toggle_to_text_input_mode = 2131755125;
			
			// aapt resource value: 0x7f100076
			public const int mtrl_picker_toggle_to_year_selection = 2131755126;
			
			// aapt resource value: 0x7f100077
			public const int ok = 2131755127;
			
			// aapt resource value: 0x7f100078
			public const int password_toggle_content_description = 2131755128;
			
			// aapt resource value: 0x7f100079
			public const int path_password_eye = 2131755129;
			
			// aapt resource value: 0x7f10007a
			public const int path_password_eye_mask_strike_through = 2131755130;
			
			// aapt resource value: 0x7f10007b
			public const int path_password_eye_mask_visible = 2131755131;
			
			// aapt resource value: 0x7f10007c
			public const int path_password_strike_through = 2131755132;
			
			// aapt resource value: 0x7f10007d
			public const int permission_denied_explanation = 2131755133;
			
			// aapt resource value: 0x7f10007e
			public const int permission_rationale = 2131755134;
			
			// aapt resource value: 0x7f10007f
			public const int permission_required = 2131755135;
			
			// aapt resource value: 0x7f100080
			public const int remove_geofences = 2131755136;
			
			// aapt resource value: 0x7f100081
			public const int search_menu_title = 2131755137;
			
			// aapt resource value: 0x7f100082
			public const int signature_pad_caption_text = 2131755138;
			
			// aapt resource value: 0x7f100083
			public const int signature_pad_clear_label_text = 2131755139;
			
			// aapt resource value: 0x7f100084
			public const int signature_pad_prompt_text = 2131755140;
			
			// aapt resource value: 0x7f100085
			public const int status_bar_notification_info_overflow = 2131755141;
			
			// aapt resource value: 0x7f100086
			public const int unknown_geofence_error = 2131755142;
			
			// aapt resource value: 0x7f100087
			public const int unknown_geofence_transition = 2131755143;
			
			// aapt resource value: 0x7f100088
			public const int clock_out = 2131755144;
			
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f070000
			public const int GTLocationSideNotScanned = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int GTLocationSideScanned = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int ic_security_white = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int milelogo = 2131165187;
			
			// aapt resource value: 0x7f070004
			public const int mipmap_walkie_talkie = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int swp_quavavik_logo = 2131165189;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f080000
			public const int btn_check_in = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int btn_done = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int btnAction = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int btnAddInfraction = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int btnAssignSite = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int btnAttachPictures = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int btnAttendance = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int btnBackToMain = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int btnClockIn = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int btnClockOut = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int btnClose = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int btnDone = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int btnLayout = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int btnLocationAttendance = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int btnLogout = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int btnPetrolingSchedule = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int btnPicture1 = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int btnPicture2 = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int btnPicture3 = 2131230738;
			
			// aapt resource value: 0x7f080013
			public const int btnPicture4 = 2131230739;
			
			// aapt resource value: 0x7f080014
			public const int btnReOrder = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int btnsign = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int btnSign = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int btnSiteAssign = 2131230743;
			
			// aapt resource value: 0x7f080018
			public const int btnSOS = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int btnSubmit = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int btnSubmitReport = 2131230746;
			
			// aapt resource value: 0x7f08001b
			public const int btnWriteNFC = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int button_delete_infraction = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int button_edit_infraction = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int buttonSMSCheck = 2131230750;
			
			// aapt resource value: 0x7f08001f
			public const int dragHandle = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int imgGreenTick = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int imgRedTick = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int imgView1 = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int imgView2 = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int imgView3 = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int imgView4 = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int imgViewLogo = 2131230758;
			
			// aapt resource value: 0x7f080027
			public const int infraction_date = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int infraction_heading = 2131230760;
			
			// aapt resource value: 0x7f080029
			public const int infraction_text = 2131230761;
			
			// aapt resource value: 0x7f08002a
			public const int lblClockStatus = 2131230762;
			
			// aapt resource value: 0x7f08002b
			public const int lblLabel = 2131230763;
			
			// aapt resource value: 0x7f08002c
			public const int lblLoading = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int lblLocationDetails = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int lblLocationName = 2131230766;
			
			// aapt resource value: 0x7f08002f
			public const int lblMessage = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int lblReenterPin = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int lblResult = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int lblScanHint = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int lblSiteName = 2131230771;
			
			// aapt resource value: 0x7f080034
			public const int lblTapTag = 2131230772;
			
			// aapt resource value: 0x7f080035
			public const int linearLayout3 = 2131230773;
			
			// aapt resource value: 0x7f080036
			public const int lineatLayoutReorder = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int lstInfractions = 2131230775;
			
			// aapt resource value: 0x7f080038
			public const int lstPatrolSites = 2131230776;
			
			// aapt resource value: 0x7f080039
			public const int lstsites = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int menuComplain = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int menuGuardTour = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int pbLoader = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int pbloader = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int pbLoading = 2131230782;
			
			// aapt resource value: 0x7f08003f
			public const int progress = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int progressbar = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int progressbar_loading = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int progressBarHolder = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int questionsLayout = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int resourceReorderRecyclerView = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int sItemGuardName = 2131230789;
			
			// aapt resource value: 0x7f080046
			public const int textViewReorderName = 2131230790;
			
			// aapt resource value: 0x7f080047
			public const int tw_waiting = 2131230791;
			
			// aapt resource value: 0x7f080048
			public const int txtAgreement = 2131230792;
			
			// aapt resource value: 0x7f080049
			public const int txtAttendance = 2131230793;
			
			// aapt resource value: 0x7f08004a
			public const int txtComents = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int txtDistance = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int txtInfraction = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int txtLocationAttendance = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int txtLogout = 2131230798;
			
			// aapt resource value: 0x7f08004f
			public const int txtNotification = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int txtPassword = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int txtPetrolingSchedule = 2131230801;
			
			// aapt resource value: 0x7f080052
			public const int txtPin = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int txtReply = 2131230803;
			
			// aapt resource value: 0x7f080054
			public const int txtReport = 2131230804;
			
			// aapt resource value: 0x7f080055
			public const int txtSignature = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int txtSos = 2131230806;
			
			// aapt resource value: 0x7f080057
			public const int txtUsername = 2131230807;
			
			// aapt resource value: 0x7f080058
			public const int txtWriteNFC = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int user_siteName = 2131230809;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0a0000
			public const int activity_addreport = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int activity_assignsite = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int activity_checkoutsite = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int activity_infractionlist = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int activity_login = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int activity_petroleumsites = 2131361797;
			
			// aapt resource value: 0x7f0a0006
			public const int activity_petrolingsitequestions = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int activity_supervisoragreement = 2131361799;
			
			// aapt resource value: 0x7f0a0008
			public const int AddInfractionActivity = 2131361800;
			
			// aapt resource value: 0x7f0a0009
			public const int assignsitelist_card = 2131361801;
			
			// aapt resource value: 0x7f0a000a
			public const int Dashboard = 2131361802;
			
			// aapt resource value: 0x7f0a000b
			public const int DashboardGuardTour = 2131361803;
			
			// aapt resource value: 0x7f0a000c
			public const int Debug = 2131361804;
			
			// aapt resource value: 0x7f0a000d
			public const int DisplayGuardTourTag = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int GuardTourTagScan = 2131361806;
			
			// aapt resource value: 0x7f0a000f
			public const int Infractionlist = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int Mileage = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int NFCWriteOptions = 2131361809;
			
			// aapt resource value: 0x7f0a0012
			public const int pushnotificationdetailreply_layout = 2131361810;
			
			// aapt resource value: 0x7f0a0013
			public const int reorder_activity = 2131361811;
			
			// aapt resource value: 0x7f0a0014
			public const int reorder_item = 2131361812;
			
			// aapt resource value: 0x7f0a0015
			public const int Settings = 2131361813;
			
			// aapt resource value: 0x7f0a0016
			public const int sitelist_card = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int uploadpictures_activity = 2131361815;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0b0000
			public const int action_menu_supervisor = 2131427328;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f0c0000
			public const int ic_launcher = 2131492864;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
	}
}
#pragma warning restore 1591
