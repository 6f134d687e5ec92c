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

CREATE TABLE IF NOT EXISTS informix.sysprocedures (
    procname VARCHAR(128),
    owner CHAR(32),
    procid INTEGER NOT NULL,
    mode CHAR(1),
    retsize INTEGER,
    symsize INTEGER,
    datasize INTEGER,
    codesize INTEGER,
    numargs SMALLINT,
    isproc CHAR(1),
    specificname VARCHAR(128),
    externalname VARCHAR(255),
    paramstyle CHAR(1),
    langid INTEGER,
    paramtypes LVARCHAR,
    variant BOOLEAN,
    client BOOLEAN,
    handlesnulls BOOLEAN,
    iterator BOOLEAN,
    percallcost INTEGER,
    commutator VARCHAR(128),
    negator VARCHAR(128),
    selfunc VARCHAR(128),
    internal BOOLEAN,
    class CHAR(18),
    stack INTEGER,
    parallelizable BOOLEAN,
    costfunc VARCHAR(128),
    selconst FLOAT,
    collation CHAR(32),
    procflags INTEGER
);

CREATE TABLE IF NOT EXISTS informix.sysprocbody (
    procid INTEGER NOT NULL,
    datakey CHAR(1),
    seqno INTEGER,
    data VARCHAR(256)
);

CREATE TABLE IF NOT EXISTS informix.sysproccolumns (
    procid INTEGER NOT NULL,
    paramid SMALLINT,
    paramname VARCHAR(128),
    paramtype SMALLINT,
    paramlen SMALLINT,
    paramxid INTEGER,
    paramattr SMALLINT
);

CREATE TABLE IF NOT EXISTS informix.sysprocauth (
    grantor CHAR(32),
    grantee CHAR(32),
    procid INTEGER NOT NULL,
    procauth CHAR(1)
);

CREATE TABLE IF NOT EXISTS informix.sysroutinelangs (
    langid INTEGER NOT NULL,
    langname CHAR(30),
    langinitfunc VARCHAR(128),
    langpath VARCHAR(255),
    langclass CHAR(18)
);

CREATE TABLE IF NOT EXISTS informix.syslangauth (
    grantor CHAR(32),
    grantee CHAR(32),
    langid INTEGER,
    langauth CHAR(1)
);

CREATE TABLE IF NOT EXISTS informix.sysviews (
    tabid INTEGER NOT NULL,
    seqno SMALLINT,
    viewtext CHAR(64)
);

CREATE TABLE IF NOT EXISTS informix.sysindexes (
    idxname VARCHAR(128),
    owner CHAR(32),
    tabid INTEGER NOT NULL,
    idxtype CHAR(1),
    clustered CHAR(1),
    part1 SMALLINT, part2 SMALLINT, part3 SMALLINT, part4 SMALLINT,
    part5 SMALLINT, part6 SMALLINT, part7 SMALLINT, part8 SMALLINT,
    part9 SMALLINT, part10 SMALLINT, part11 SMALLINT, part12 SMALLINT,
    part13 SMALLINT, part14 SMALLINT, part15 SMALLINT, part16 SMALLINT,
    levels SMALLINT,
    leaves FLOAT,
    nunique FLOAT,
    clust FLOAT,
    idxflags INTEGER
);

CREATE TABLE IF NOT EXISTS informix.sysconstraints (
    constrid INTEGER NOT NULL,
    constrname VARCHAR(128),
    owner CHAR(32),
    tabid INTEGER,
    constrtype CHAR(1),
    idxname VARCHAR(128),
    collation CHAR(32)
);

CREATE TABLE IF NOT EXISTS informix.syschecks (
    constrid INTEGER NOT NULL,
    type CHAR(1),
    seqno SMALLINT,
    checktext CHAR(32)
);

CREATE TABLE IF NOT EXISTS informix.sysreferences (
    constrid INTEGER NOT NULL,
    "primary" INTEGER,
    ptabid INTEGER,
    updrule CHAR(1),
    delrule CHAR(1),
    matchtype CHAR(1),
    pendant CHAR(1)
);

CREATE TABLE IF NOT EXISTS informix.systriggers (
    trigid INTEGER NOT NULL,
    trigname VARCHAR(128),
    owner CHAR(32),
    tabid INTEGER,
    event CHAR(1),
    old VARCHAR(128),
    new VARCHAR(128),
    mode CHAR(1),
    collation CHAR(32)
);

CREATE TABLE IF NOT EXISTS informix.systrigbody (
    trigid INTEGER NOT NULL,
    datakey CHAR(1),
    seqno INTEGER,
    data VARCHAR(256)
);

CREATE TABLE IF NOT EXISTS informix.systabauth (
    grantor CHAR(32),
    grantee CHAR(32),
    tabid INTEGER NOT NULL,
    tabauth CHAR(9)
);

CREATE TABLE IF NOT EXISTS informix.sysroleauth (
    rolename CHAR(32),
    grantee CHAR(32),
    is_grantable CHAR(1)
);

CREATE TABLE IF NOT EXISTS informix.sysxtdtypes (
    extended_id INTEGER NOT NULL,
    domain CHAR(1),
    mode CHAR(1),
    owner CHAR(32),
    name VARCHAR(128),
    type SMALLINT,
    source INTEGER,
    maxlen INTEGER,
    length INTEGER,
    byvalue CHAR(1),
    cannothash CHAR(1),
    align SMALLINT,
    locator INTEGER
);

CREATE TABLE IF NOT EXISTS informix.sysxtdtypeauth (
    grantor CHAR(32),
    grantee CHAR(32),
    type INTEGER,
    auth CHAR(2)
);

CREATE TABLE IF NOT EXISTS informix.sysfragauth (
    grantor CHAR(32),
    grantee CHAR(32),
    tabid INTEGER,
    fragment VARCHAR(128),
    fragauth CHAR(6)
);

CREATE TABLE IF NOT EXISTS sysmaster.sysdbspaces (
    dbsnum SMALLINT,
    name CHAR(128),
    owner CHAR(32),
    pagesize INTEGER,
    fchunk SMALLINT,
    nchunks SMALLINT,
    is_mirrored INTEGER,
    is_blobspace INTEGER,
    is_sbspace INTEGER,
    is_temp INTEGER,
    flags SMALLINT
);

-- The server's indexes on the segmented text tables: segments come back in seqno order.
CREATE UNIQUE INDEX IF NOT EXISTS informix.viewidx ON sysviews (tabid, seqno);
CREATE UNIQUE INDEX IF NOT EXISTS informix.prbodyidx ON sysprocbody (procid, datakey, seqno);
CREATE UNIQUE INDEX IF NOT EXISTS informix.trigbodyidx ON systrigbody (trigid, datakey, seqno);
CREATE UNIQUE INDEX IF NOT EXISTS informix.checkidx ON syschecks (constrid, type, seqno);
