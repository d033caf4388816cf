-- Schema of the tables, view and functions that drateTra reads and writes (PostgreSQL).
-- Names are unquoted, so the code's mixed-case names all fold to these.

create table com_xtcdb (
    id int primary key,
    fucaidanid int,
    caidanxiangming varchar(80),
    caidancixu int,
    xianshi int,
    nodetype int,
    cxid int,
    gid varchar(32),
    lastupdated timestamp,
    sharers text,
    cxtj text,
    zdycx text,
    caidanshuoming varchar(100),
    renyuanguolv varchar(10),
    jlid int,
    imageurl text
);

-- backups: c00 key, c01 object id, c02 BackupFlag, c03 operator, c04 remark, c05 time, c09 content
create table com_c01 (
    c00 varchar(32) primary key,
    c01 text,
    c02 int,
    c03 text,
    c04 text,
    c05 timestamp,
    c09 text
);

create table com_anzb (zid text, ms text);

create table com_gwb (gangwei_id int primary key, gangweiming text);
-- the built-in roles of SysRoles
insert into com_gwb (gangwei_id, gangweiming) values (1, '超级管理员'), (2, '系统'), (3, '管理员'), (4, '用户管理员');

create table com_yhb (id int primary key, xingming text, login text, suoshukeshi_id int);
create table com_yhgwdzb (id serial primary key, renyuan_id int, gangwei_id int);
create table com_yhjzb (renyuan_id int, keshi_id int);
create table com_ksb (keshi_id int primary key, fukeshi_id int, keshiming text, xuhao int);
create table com_yhqxb (id serial primary key, gangwei_id int, caidan_id int);

create table com_xtcdb_jstj (
    id int,
    caidan_id int,
    gangwei_id int,
    cx int,
    tj text,
    bjtj text,
    isenabled int,
    zjtj text,
    sctj text
);

create table com_aspsjgl_zb (id int primary key, bt text);
create table com_aspsjgl_cb (cxid int);
create table com_aspsjgl_glcx (cxid int);
create table com_aspsjgl_bt (cxid int);
create table com_aspsjgl_cxgnb (id bigint primary key, cdid int, gnid text, tj text);
create table com_aspsjgl_gngwb (id serial primary key, cxgnid bigint, gwid int);

create table com_b01 (c01 text, c03 text);
create table com_b02 (c00 text primary key);
create table com_b03 (c00 text primary key, c01 text);
create table com_field_role (entityid text);

create table com_lcdyb (lcid int);
create table com_lcjdb (lcid int);
create table com_lcfztjb (lcid int);
create table com_lc_ljx_zb (lcid int);
create table com_lc_ljx_cb (lcid int);

create table com_rpt_stats (id text);
create table com_rpt_datasets (id text);
create table com_rpt_controls (id text);

create table com_ksb_lb (id int primary key);
create table com_c02 (id int primary key);
create table com_zdymbb (id int primary key);
create table com_dxb (id int primary key);

-- program menus with the title of their program
create view v_business as
    select m.id, m.caidanxiangming, z.bt, m.cxid
    from com_xtcdb m left join com_aspsjgl_zb z on z.id = m.cxid
    where m.cxid is not null;

-- ancestors of a menu: lev 1 its parent, rising to its top-level menu; the menu and root 0 left out
create function p_getParentMenu(menu_id text) returns table (id int, lev int) as $$
    with recursive up (pid, lev) as (
        select m.fucaidanid, 1 from com_xtcdb m where m.id::text = menu_id
        union all
        select m.fucaidanid, up.lev + 1 from com_xtcdb m join up on m.id = up.pid where up.lev < 100
    )
    select pid, lev from up where pid <> 0
$$ language sql;

-- every folder above a menu gets the menu's roles, where it lacks them
create function p_folderroles(menu_id text) returns void as $$
    insert into com_yhqxb (gangwei_id, caidan_id)
    select distinct r.gangwei_id, p.id
    from com_yhqxb r cross join p_getParentMenu(menu_id) p
    where r.caidan_id::text = menu_id
      and not exists (select 1 from com_yhqxb x where x.caidan_id = p.id and x.gangwei_id = r.gangwei_id)
$$ language sql;
