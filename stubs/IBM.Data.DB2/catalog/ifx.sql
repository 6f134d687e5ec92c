-- Catalog of a stand-in server of type IDS (ifx): the catalog tables of the informix owner, with no
-- rows (a run or a test brings the rows).

CREATE TABLE IF NOT EXISTS informix.systables (
    tabname VARCHAR(128),
    owner CHAR(32),
    partnum INTEGER,
    tabid INTEGER NOT NULL,
    rowsize SMALLINT,
    ncols SMALLINT,
    nindexes SMALLINT,
    nrows FLOAT,
    created DATE,
    version INTEGER,
    tabtype CHAR(1),
    locklevel CHAR(1),
    npused FLOAT,
    fextsize INTEGER,
    nextsize INTEGER,
    flags SMALLINT,
    site VARCHAR(128),
    dbname VARCHAR(128),
    type_xid INTEGER,
    am_id INTEGER,
    pagesize INTEGER,
    ustlowts DATETIME,
    secpolicyid INTEGER,
    protgranularity CHAR(1)
);

CREATE TABLE IF NOT EXISTS informix.syscolumns (
    colname VARCHAR(128),
    tabid INTEGER NOT NULL,
    colno SMALLINT NOT NULL,
    coltype SMALLINT,
    collength SMALLINT,
    colmin INTEGER,
    colmax INTEGER,
    extended_id INTEGER,
    seclabelid INTEGER,
    colattr SMALLINT
);

CREATE TABLE IF NOT EXISTS informix.sysusers (
    username CHAR(32) NOT NULL,
    usertype CHAR(1),
    priority SMALLINT,
    password CHAR(16),
    defrole CHAR(32)
);
