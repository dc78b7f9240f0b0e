#pragma warning disable 1591

namespace TelbeRel {
	
	
	public partial class Resource {
		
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
			
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
