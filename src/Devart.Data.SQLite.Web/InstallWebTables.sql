-- The tables of the web providers (created by the providers when aspnet_users is missing).
CREATE TABLE aspnet_users (
  userid UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  username VARCHAR(255) NOT NULL,
  isanonymous BOOLEAN NOT NULL,
  lastactivitydate DATETIME NULL
);
CREATE TABLE aspnet_membership (
  userid UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  email VARCHAR(128) NULL,
  comment VARCHAR(255) NULL,
  password VARCHAR(128) NOT NULL,
  passwordformat INTEGER NOT NULL,
  passwordsalt VARCHAR(128) NULL,
  passwordquestion VARCHAR(255) NULL,
  passwordanswer VARCHAR(128) NULL,
  isapproved BOOLEAN NOT NULL,
  islockedout BOOLEAN NOT NULL,
  creationdate DATETIME NULL,
  lastlogindate DATETIME NULL,
  lastpasswordchangeddate DATETIME NULL,
  lastlockoutdate DATETIME NULL,
  failedpasswordattemptcount INTEGER NOT NULL,
  failedpasswordattemptwindowstart DATETIME NULL,
  failedpasswordanswerattemptcount INTEGER NOT NULL,
  failedpasswordanswerattemptwindowstart DATETIME NULL
);
CREATE TABLE aspnet_roles (
  roleid UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  rolename VARCHAR(255) NOT NULL
);
CREATE TABLE aspnet_usersinroles (
  userid UNIQUEIDENTIFIER NOT NULL,
  roleid UNIQUEIDENTIFIER NOT NULL,
  PRIMARY KEY (userid, roleid)
);
CREATE TABLE aspnet_profile (
  userid UNIQUEIDENTIFIER NOT NULL PRIMARY KEY,
  propertynames TEXT NOT NULL,
  propertyvaluesstring TEXT NOT NULL,
  propertyvaluesbinary BLOB NULL,
  lastupdateddate DATETIME NOT NULL
);
CREATE TABLE aspnet_sessions (
  sessionid VARCHAR(80) NOT NULL,
  applicationname VARCHAR(255) NOT NULL,
  created DATETIME NOT NULL,
  expires DATETIME NOT NULL,
  lockdate DATETIME NOT NULL,
  lockid INTEGER NOT NULL,
  timeout INTEGER NOT NULL,
  locked BOOLEAN NOT NULL,
  sessionitems BLOB NULL,
  flags INTEGER NOT NULL,
  PRIMARY KEY (sessionid, applicationname)
);
CREATE TABLE aspnet_sitemap (
  id INTEGER NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  title VARCHAR(255) NULL,
  description VARCHAR(512) NULL,
  url VARCHAR(512) NULL,
  roles VARCHAR(512) NULL,
  parent INTEGER NULL
);
CREATE TABLE aspnet_personalizationallusers (
  applicationname VARCHAR(255) NOT NULL,
  path VARCHAR(255) NOT NULL,
  pagesettings BLOB NOT NULL,
  lastupdateddate DATETIME NOT NULL,
  PRIMARY KEY (applicationname, path)
);
CREATE TABLE aspnet_personalizationperuser (
  applicationname VARCHAR(255) NOT NULL,
  path VARCHAR(255) NOT NULL,
  userid UNIQUEIDENTIFIER NOT NULL,
  pagesettings BLOB NOT NULL,
  lastupdateddate DATETIME NOT NULL,
  PRIMARY KEY (applicationname, path, userid)
);
CREATE TABLE aspnet_webevent_events (
  eventid CHAR(32) NOT NULL PRIMARY KEY,
  eventtimeutc DATETIME NOT NULL,
  eventtime DATETIME NOT NULL,
  eventtype VARCHAR(256) NOT NULL,
  eventsequence DECIMAL(19,0) NOT NULL,
  eventoccurrence DECIMAL(19,0) NOT NULL,
  eventcode INTEGER NOT NULL,
  eventdetailcode INTEGER NOT NULL,
  message VARCHAR(1024) NULL,
  applicationpath VARCHAR(256) NULL,
  applicationvirtualpath VARCHAR(256) NULL,
  machinename VARCHAR(256) NOT NULL,
  requesturl VARCHAR(1024) NULL,
  exceptiontype VARCHAR(256) NULL,
  details TEXT NULL
);
