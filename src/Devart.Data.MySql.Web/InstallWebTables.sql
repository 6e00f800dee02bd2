-- The tables of the web providers (created by the providers when aspnet_users is missing).
CREATE TABLE aspnet_users (
  userid VARCHAR(36) NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  username VARCHAR(255) NOT NULL,
  isanonymous TINYINT(1) NOT NULL,
  lastactivitydate DATETIME NULL
) ENGINE = INNODB;
CREATE TABLE aspnet_membership (
  userid VARCHAR(36) NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  email VARCHAR(128) NULL,
  comment VARCHAR(255) NULL,
  password VARCHAR(128) NOT NULL,
  passwordformat INT NOT NULL,
  passwordsalt VARCHAR(128) NULL,
  passwordquestion VARCHAR(255) NULL,
  passwordanswer VARCHAR(128) NULL,
  isapproved TINYINT(1) NOT NULL,
  islockedout TINYINT(1) NOT NULL,
  creationdate DATETIME NULL,
  lastlogindate DATETIME NULL,
  lastpasswordchangeddate DATETIME NULL,
  lastlockoutdate DATETIME NULL,
  failedpasswordattemptcount INT NOT NULL,
  failedpasswordattemptwindowstart DATETIME NULL,
  failedpasswordanswerattemptcount INT NOT NULL,
  failedpasswordanswerattemptwindowstart DATETIME NULL
) ENGINE = INNODB;
CREATE TABLE aspnet_roles (
  roleid VARCHAR(36) NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  rolename VARCHAR(255) NOT NULL
) ENGINE = INNODB;
CREATE TABLE aspnet_usersinroles (
  userid VARCHAR(36) NOT NULL,
  roleid VARCHAR(36) NOT NULL,
  PRIMARY KEY (userid, roleid)
) ENGINE = INNODB;
CREATE TABLE aspnet_profile (
  userid VARCHAR(36) NOT NULL PRIMARY KEY,
  propertynames LONGTEXT NOT NULL,
  propertyvaluesstring LONGTEXT NOT NULL,
  propertyvaluesbinary LONGBLOB NULL,
  lastupdateddate DATETIME NOT NULL
) ENGINE = INNODB;
CREATE TABLE aspnet_sessions (
  sessionid VARCHAR(80) NOT NULL,
  applicationname VARCHAR(255) NOT NULL,
  created DATETIME NOT NULL,
  expires DATETIME NOT NULL,
  lockdate DATETIME NOT NULL,
  lockid INT NOT NULL,
  timeout INT NOT NULL,
  locked TINYINT(1) NOT NULL,
  sessionitems LONGBLOB NULL,
  flags INT NOT NULL,
  PRIMARY KEY (sessionid, applicationname)
) ENGINE = INNODB;
CREATE TABLE aspnet_sitemap (
  id INT NOT NULL PRIMARY KEY,
  applicationname VARCHAR(255) NOT NULL,
  title VARCHAR(255) NULL,
  description VARCHAR(512) NULL,
  url VARCHAR(512) NULL,
  roles VARCHAR(512) NULL,
  parent INT NULL
) ENGINE = INNODB;
CREATE TABLE aspnet_personalizationallusers (
  applicationname VARCHAR(255) NOT NULL,
  path VARCHAR(255) NOT NULL,
  pagesettings LONGBLOB NOT NULL,
  lastupdateddate DATETIME NOT NULL,
  PRIMARY KEY (applicationname, path)
) ENGINE = INNODB;
CREATE TABLE aspnet_personalizationperuser (
  applicationname VARCHAR(255) NOT NULL,
  path VARCHAR(255) NOT NULL,
  userid VARCHAR(36) NOT NULL,
  pagesettings LONGBLOB NOT NULL,
  lastupdateddate DATETIME NOT NULL,
  PRIMARY KEY (applicationname, path, userid)
) ENGINE = INNODB;
CREATE TABLE aspnet_webevent_events (
  eventid VARCHAR(32) NOT NULL PRIMARY KEY,
  eventtimeutc DATETIME NOT NULL,
  eventtime DATETIME NOT NULL,
  eventtype VARCHAR(256) NOT NULL,
  eventsequence DECIMAL(19,0) NOT NULL,
  eventoccurrence DECIMAL(19,0) NOT NULL,
  eventcode INT NOT NULL,
  eventdetailcode INT NOT NULL,
  message VARCHAR(1024) NULL,
  applicationpath VARCHAR(256) NULL,
  applicationvirtualpath VARCHAR(256) NULL,
  machinename VARCHAR(256) NOT NULL,
  requesturl VARCHAR(1024) NULL,
  exceptiontype VARCHAR(256) NULL,
  details LONGTEXT NULL
) ENGINE = INNODB;
