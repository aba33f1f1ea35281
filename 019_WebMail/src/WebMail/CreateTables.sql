-- The site's database (SQLite): users and their mail accounts, calendars, address book.
-- Run by AdminPanelUtils.CreateTables(); every statement may run again on an existing database.

CREATE TABLE IF NOT EXISTS webmail_users (
	id_user INTEGER PRIMARY KEY AUTOINCREMENT,
	deleted INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS webmail_user_settings (
	id_user INTEGER PRIMARY KEY,
	def_skin TEXT NOT NULL DEFAULT '',
	auto_checkmail_interval INTEGER NOT NULL DEFAULT 0,
	allow_change_account_settings INTEGER NOT NULL DEFAULT 1,
	def_timezone INTEGER NOT NULL DEFAULT 0,
	def_time_fmt INTEGER NOT NULL DEFAULT 0,
	contacts_per_page INTEGER NOT NULL DEFAULT 20
);

CREATE TABLE IF NOT EXISTS webmail_accounts (
	id_acct INTEGER PRIMARY KEY AUTOINCREMENT,
	id_user INTEGER NOT NULL,
	def_acct INTEGER NOT NULL DEFAULT 1,
	deleted INTEGER NOT NULL DEFAULT 0,
	email TEXT NOT NULL,
	mail_protocol INTEGER NOT NULL DEFAULT 1,
	mail_inc_host TEXT NOT NULL DEFAULT '',
	mail_inc_login TEXT NOT NULL DEFAULT '',
	mail_inc_pass TEXT NOT NULL DEFAULT '',
	mail_inc_port INTEGER NOT NULL DEFAULT 143,
	mail_out_host TEXT NOT NULL DEFAULT '',
	mail_out_login TEXT NOT NULL DEFAULT '',
	mail_out_pass TEXT NOT NULL DEFAULT '',
	mail_out_port INTEGER NOT NULL DEFAULT 25,
	mail_out_auth INTEGER NOT NULL DEFAULT 0,
	friendly_nm TEXT NOT NULL DEFAULT '',
	def_order INTEGER NOT NULL DEFAULT 0,
	getmail_at_login INTEGER NOT NULL DEFAULT 0,
	mail_mode INTEGER NOT NULL DEFAULT 0,
	mails_on_server_days INTEGER NOT NULL DEFAULT 0,
	signature TEXT NOT NULL DEFAULT '',
	signature_type INTEGER NOT NULL DEFAULT 0,
	signature_opt INTEGER NOT NULL DEFAULT 0,
	delimiter TEXT NOT NULL DEFAULT '.',
	mailbox_size INTEGER NOT NULL DEFAULT 0,
	sync_type INTEGER NOT NULL DEFAULT 0,
	id_domain INTEGER NOT NULL DEFAULT 0,
	mailing_list INTEGER NOT NULL DEFAULT 0,
	mailbox_limit INTEGER NOT NULL DEFAULT -1,
	imap_namespace TEXT NOT NULL DEFAULT ''
);
CREATE INDEX IF NOT EXISTS webmail_accounts_email ON webmail_accounts (email);

CREATE TABLE IF NOT EXISTS webmail_folders (
	id_folder INTEGER PRIMARY KEY AUTOINCREMENT,
	id_acct INTEGER NOT NULL,
	type INTEGER NOT NULL,
	name TEXT NOT NULL,
	full_path TEXT NOT NULL,
	sync_type INTEGER NOT NULL DEFAULT 0,
	fld_order INTEGER NOT NULL DEFAULT 0,
	message_count INTEGER NOT NULL DEFAULT 0,
	unread_count INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS calendar_users_data (
	settings_id INTEGER PRIMARY KEY AUTOINCREMENT,
	user_id INTEGER NOT NULL,
	timeformat INTEGER NOT NULL DEFAULT 0,
	dateformat INTEGER NOT NULL DEFAULT 1,
	showweekends INTEGER NOT NULL DEFAULT 1,
	workdaystarts INTEGER NOT NULL DEFAULT 9,
	workdayends INTEGER NOT NULL DEFAULT 17,
	showworkday INTEGER NOT NULL DEFAULT 1,
	weekstartson INTEGER NOT NULL DEFAULT 0,
	defaulttab INTEGER NOT NULL DEFAULT 2,
	country TEXT NOT NULL DEFAULT '',
	timezone INTEGER NOT NULL DEFAULT 0,
	alltimezones INTEGER NOT NULL DEFAULT 0,
	autoaddinvitation INTEGER NOT NULL DEFAULT 0,
	reminders_web_url TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS calendar_calendars (
	calendar_id INTEGER PRIMARY KEY AUTOINCREMENT,
	user_id INTEGER NOT NULL,
	calendar_name TEXT NOT NULL DEFAULT '',
	calendar_description TEXT NOT NULL DEFAULT '',
	calendar_color INTEGER NOT NULL DEFAULT 1,
	calendar_active INTEGER NOT NULL DEFAULT 1,
	calendar_str_id TEXT NULL
);

CREATE TABLE IF NOT EXISTS calendar_events (
	event_id INTEGER PRIMARY KEY AUTOINCREMENT,
	calendar_id INTEGER NOT NULL,
	event_timefrom DATETIME NOT NULL,
	event_timetill DATETIME NOT NULL,
	event_allday INTEGER NOT NULL DEFAULT 0,
	event_name TEXT NOT NULL DEFAULT '',
	event_text TEXT NOT NULL DEFAULT '',
	event_priority INTEGER NOT NULL DEFAULT 0,
	event_repeats INTEGER NOT NULL DEFAULT 0,
	event_str_id TEXT NULL,
	event_last_modified DATETIME NULL,
	event_owner_email TEXT NOT NULL DEFAULT '',
	event_appointment_access INTEGER NOT NULL DEFAULT 1
);
CREATE INDEX IF NOT EXISTS calendar_events_calendar ON calendar_events (calendar_id);

-- One rule per repeating event; week_number is NULL unless the rule names a week of the month.
CREATE TABLE IF NOT EXISTS calendar_repeats (
	id_repeat_rule INTEGER PRIMARY KEY AUTOINCREMENT,
	id_event INTEGER NOT NULL,
	repeat_period INTEGER NOT NULL DEFAULT 0,
	repeat_order INTEGER NOT NULL DEFAULT 1,
	repeat_num INTEGER NOT NULL DEFAULT 0,
	repeat_until DATETIME NULL,
	repeat_end INTEGER NOT NULL DEFAULT 0,
	week_number INTEGER NULL,
	excluded INTEGER NOT NULL DEFAULT 0,
	sun INTEGER NOT NULL DEFAULT 0,
	mon INTEGER NOT NULL DEFAULT 0,
	tue INTEGER NOT NULL DEFAULT 0,
	wed INTEGER NOT NULL DEFAULT 0,
	thu INTEGER NOT NULL DEFAULT 0,
	fri INTEGER NOT NULL DEFAULT 0,
	sat INTEGER NOT NULL DEFAULT 0
);

-- Changed or deleted occurrences of a repeating event; id_repeat is the occurrence's number (0 = the first).
CREATE TABLE IF NOT EXISTS calendar_exclusions (
	id_exclusion INTEGER PRIMARY KEY AUTOINCREMENT,
	id_event INTEGER NOT NULL,
	id_calendar INTEGER NOT NULL,
	id_repeat INTEGER NOT NULL DEFAULT 0,
	id_recurrence_date DATETIME NULL,
	event_timefrom DATETIME NOT NULL,
	event_timetill DATETIME NOT NULL,
	event_allday INTEGER NOT NULL DEFAULT 0,
	event_name TEXT NOT NULL DEFAULT '',
	event_text TEXT NOT NULL DEFAULT '',
	event_last_modified DATETIME NULL,
	is_deleted INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS calendar_reminders (
	id_reminder INTEGER PRIMARY KEY AUTOINCREMENT,
	id_event INTEGER NOT NULL,
	id_user INTEGER NULL,
	notice_type INTEGER NOT NULL DEFAULT 0,
	remind_offset INTEGER NOT NULL DEFAULT 0,
	sent INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS calendar_appointments (
	id_appointment INTEGER PRIMARY KEY AUTOINCREMENT,
	id_event INTEGER NOT NULL,
	id_user INTEGER NOT NULL,
	email TEXT NOT NULL DEFAULT '',
	access_type INTEGER NOT NULL DEFAULT 0,
	status INTEGER NOT NULL DEFAULT 0,
	hash TEXT NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS calendar_sharing (
	id_share INTEGER PRIMARY KEY AUTOINCREMENT,
	id_user INTEGER NOT NULL,
	id_calendar INTEGER NOT NULL,
	id_to_user INTEGER NOT NULL,
	str_to_email TEXT NOT NULL DEFAULT '',
	int_access_level INTEGER NOT NULL DEFAULT 2,
	calendar_active INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE IF NOT EXISTS calendar_publications (
	id_publication INTEGER PRIMARY KEY AUTOINCREMENT,
	id_user INTEGER NOT NULL,
	id_calendar INTEGER NOT NULL,
	str_hash TEXT NOT NULL,
	int_access_level INTEGER NOT NULL DEFAULT 2
);

CREATE TABLE IF NOT EXISTS addressbook_contacts (
	id_addr INTEGER PRIMARY KEY AUTOINCREMENT,
	id_user INTEGER NOT NULL,
	str_id TEXT NULL,
	date_modified DATETIME NULL,
	fullname TEXT NOT NULL DEFAULT '',
	notes TEXT NOT NULL DEFAULT '',
	use_friendly_nm INTEGER NOT NULL DEFAULT 1,
	h_email TEXT NOT NULL DEFAULT '',
	h_street TEXT NOT NULL DEFAULT '',
	h_city TEXT NOT NULL DEFAULT '',
	h_state TEXT NOT NULL DEFAULT '',
	h_zip TEXT NOT NULL DEFAULT '',
	h_country TEXT NOT NULL DEFAULT '',
	h_phone TEXT NOT NULL DEFAULT '',
	h_fax TEXT NOT NULL DEFAULT '',
	h_mobile TEXT NOT NULL DEFAULT '',
	h_web TEXT NOT NULL DEFAULT '',
	b_email TEXT NOT NULL DEFAULT '',
	b_company TEXT NOT NULL DEFAULT '',
	b_street TEXT NOT NULL DEFAULT '',
	b_city TEXT NOT NULL DEFAULT '',
	b_state TEXT NOT NULL DEFAULT '',
	b_zip TEXT NOT NULL DEFAULT '',
	b_country TEXT NOT NULL DEFAULT '',
	b_job_title TEXT NOT NULL DEFAULT '',
	b_department TEXT NOT NULL DEFAULT '',
	b_office TEXT NOT NULL DEFAULT '',
	b_phone TEXT NOT NULL DEFAULT '',
	b_fax TEXT NOT NULL DEFAULT '',
	b_web TEXT NOT NULL DEFAULT '',
	other_email TEXT NOT NULL DEFAULT '',
	primary_email INTEGER NOT NULL DEFAULT 0,
	birthday_day INTEGER NOT NULL DEFAULT 0,
	birthday_month INTEGER NOT NULL DEFAULT 0,
	birthday_year INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS addressbook_groups (
	id_group INTEGER PRIMARY KEY AUTOINCREMENT,
	id_user INTEGER NOT NULL,
	group_nm TEXT NOT NULL DEFAULT '',
	str_id TEXT NULL
);

CREATE TABLE IF NOT EXISTS addressbook_group_contacts (
	id_group INTEGER NOT NULL,
	id_addr INTEGER NOT NULL
);
