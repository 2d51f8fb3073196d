-- Datum's own tables, views and database code that the jobs read (PostgreSQL with orafce;
-- plain DDL that Oracle also takes where possible).

create schema if not exists ac_conv;

create schema if not exists dpmaster;

create schema if not exists msajag;

create schema if not exists dmat;

create schema if not exists globalsharedb;

create schema if not exists mstapp;

create table dt_loginusers (
  firmnumber varchar(10),
  userkey varchar(30),
  username varchar(60),
  active integer
);

create table dt_firmoptions (
  firmnumber varchar(10),
  reportorder varchar(10),
  ignoredecimal varchar(1),
  runningbalance varchar(1),
  globalonmarket varchar(1),
  globalosonly varchar(1),
  financialsorting varchar(1)
);

create table dt_branchlogin (
  firmnumber varchar(10),
  userkey varchar(30),
  branchcode varchar(10),
  subhologin integer,
  familyfilter integer,
  subfamilyfilter integer,
  dealerfilter integer,
  teamleaderfilter integer,
  introducerfilter integer,
  relationshipfilter integer,
  curdealerfilter integer,
  crossdealerfilter integer
);

create table dt_loginfilter (
  firmnumber varchar(10),
  userkey varchar(30),
  filtercode varchar(20)
);

create table dt_i_usermaster (
  firmnumber varchar(10),
  finyear numeric(8),
  clientkeyname varchar(20),
  branchid varchar(10),
  familycode varchar(20),
  subfamilycode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  teamleadercode varchar(20),
  introducer varchar(20),
  relationshipmgr varchar(20),
  region varchar(20),
  zone varchar(20),
  clientname varchar(100),
  clienttype varchar(10),
  address1 varchar(100),
  address2 varchar(100),
  city varchar(50),
  pincode varchar(10),
  phone varchar(20),
  email varchar(100),
  pan varchar(10),
  activeflag char(1)
);

create table dt_branchmaster (
  firmnumber varchar(10),
  branchcode varchar(10),
  hobranchcode varchar(10),
  region varchar(20)
);

create table dt_regionmaster (
  firmnumber varchar(10),
  region varchar(20),
  zone varchar(20)
);

create table dt_loginprocess (
  ospid integer,
  firmnumber varchar(10),
  userkey varchar(30),
  logintime timestamp
);

create table sequence (
  firmid numeric(10),
  firmnumber varchar(10),
  financialyear varchar(8)
);

create table cinmaster (
  firmid numeric(10),
  yrgroup varchar(8),
  fname varchar(100),
  frmname2 varchar(50),
  frmname3 varchar(50),
  port numeric(6)
);

create table sparemst (
  module_type varchar(20),
  submodule_type varchar(50),
  key_value varchar(200)
);

create table registeredclinic (
  ccliniccode varchar(10),
  ccompcode varchar(8),
  cregnumber varchar(20),
  cclinicname varchar(100),
  cclinictype varchar(10),
  cvendor varchar(50),
  cstreetaddress1 varchar(100),
  cstreetaddress2 varchar(100),
  caddress3 varchar(100),
  ccounty1 varchar(50),
  cwebsite varchar(100),
  ccontactname varchar(100),
  ccontacttitle varchar(50),
  cemailaddress varchar(100),
  cstarttime varchar(8),
  cendtime varchar(8),
  ctimezone varchar(10),
  cautoappointment varchar(1),
  cappointmenttype varchar(10),
  cappointmentbackdate varchar(1),
  cprimarylanguage varchar(20),
  csecondarylanguage varchar(20),
  cworkswithotherlabresult varchar(1),
  creportedtogovt varchar(1),
  cremarksonsticker varchar(100),
  cbloodresultinterface varchar(1),
  curineresultinterface varchar(1),
  cstoolresultinterface varchar(1),
  casthmaalgo varchar(1),
  ccadalgo varchar(1)
);

create table md_history_ccy (
  firmnumber numeric(10),
  session_key numeric(10),
  equity_key numeric(10),
  c_val numeric(20,6),
  c_price numeric(20,6),
  weeks_high numeric(20,6),
  weeks_low numeric(20,6),
  ldfxrate numeric(20,6),
  ptfsycldelta numeric(20,6),
  emr_tstamp timestamp
);

create table md_dataprovider_key (
  firmnumber numeric(10),
  session_key numeric(10),
  equity_key numeric(10),
  dataprovider_key numeric(10),
  ccy1_bcode numeric(6),
  emr_tstamp timestamp,
  trbc_sector numeric(10),
  trbc_industry_gp numeric(10),
  trbc_industry numeric(10),
  trbc_activity numeric(10),
  msci_sectorcode numeric(10),
  msci_activitycode numeric(10)
);

create table md_cu_fundamentalfd (
  firmnumber numeric(10),
  session_key numeric(10),
  equity_key numeric(10),
  trbc_sector numeric(10),
  trbc_industry_gp numeric(10),
  trbc_industry numeric(10),
  trbc_activity numeric(10),
  msci_sectorcode numeric(10),
  msci_activitycode numeric(10)
);

create table ac_currency (
  ccy_bcode numeric(6),
  isocode varchar(3),
  ccy_name varchar(50)
);

create table companymaster (
  firmnumber varchar(10),
  exchangecode varchar(10),
  booktypecode varchar(10),
  securityfullcode varchar(20),
  usersecuritycode varchar(20),
  companyname varchar(100),
  isincode varchar(12),
  securitytypecode varchar(4),
  scripcode varchar(20),
  series varchar(4),
  facevalue numeric(12,4),
  marketlot numeric(10),
  ticksize numeric(12,4),
  groupcode varchar(4),
  industrycode varchar(10),
  listingdate date,
  tradestatus varchar(1)
);

create table booktypemaster (
  firmnumber varchar(10),
  exchangecode varchar(10),
  booktypecode varchar(10),
  booktypename varchar(50),
  settlementtype varchar(4)
);

create table booklock (
  firmnumber varchar(10),
  exchangecode varchar(10),
  booktypecode varchar(10),
  vallan numeric(10),
  finance varchar(1),
  locked varchar(1),
  lockeddate date,
  finalised varchar(1),
  finalisedate date
);

create table usersecurity (
  firmnumber varchar(10),
  userid varchar(20),
  username varchar(100),
  seclevel numeric(2),
  supervisorid varchar(20),
  branchcode varchar(10),
  familycode varchar(10),
  regioncode varchar(10),
  zonalcode varchar(10),
  dealercode varchar(10),
  subbrokercode varchar(10),
  introducercode varchar(10),
  active varchar(1)
);

create table vw_beninstructionmaster (
  firmno varchar(10),
  insdate date,
  inssno numeric(10),
  insdelid varchar(20),
  insdeldate date,
  insslipno varchar(20),
  insordby varchar(50),
  insinamount numeric(18,4),
  insinrate numeric(18,4),
  insdelqty numeric(18,4)
);

create table vw_ncicpackcodechgexception (
  firmno varchar(10),
  yearmonth numeric(6),
  deldate date,
  interview_imot_comstartdt numeric(5),
  slipno varchar(20),
  subcode varchar(20),
  frompcode varchar(20),
  topcode varchar(20),
  fromqty numeric(18,4),
  toqty numeric(18,4),
  delledgercode varchar(20),
  delvouchercode varchar(20),
  delvoucherno numeric(10),
  delvoucherlineno numeric(10),
  accname varchar(100),
  accadd1 varchar(100),
  accadd2 varchar(100),
  acccity varchar(50),
  accdist varchar(50),
  accstate varchar(50),
  billqty numeric(18,4),
  billvouchercode varchar(20),
  empname varchar(100),
  deleduid varchar(20),
  delcrtdt date,
  modiempname varchar(100),
  delmodeduid varchar(20),
  delmodate date
);

create table bankbranch (
  banktype varchar(10),
  branchcode varchar(20),
  branchname varchar(100),
  priorityserialnum varchar(10),
  finyear numeric(4)
);

create table rb_ld_branchmaster (
  day_id numeric(10),
  firm_id numeric(10),
  branchcode varchar(10),
  description varchar(100),
  locationtype varchar(10),
  branchexternalcode varchar(20),
  extfield01 varchar(100),
  extfield02 varchar(100),
  extfield03 varchar(100),
  extfield04 varchar(100),
  extfield05 varchar(100),
  extfield06 varchar(100),
  extfield07 varchar(100),
  extfield08 varchar(100),
  extfield09 varchar(100),
  extfield10 varchar(100),
  createdby varchar(20),
  createddate date,
  createdtime varchar(10),
  ipaddress varchar(50),
  modifiedby varchar(20),
  modifieddate date,
  modifiedtime varchar(10),
  editstatus varchar(1),
  syncrowid varchar(40),
  synccreatedon date,
  synclastpushedon date,
  syncpulledon date,
  syncjobid varchar(40),
  isdeleted varchar(1)
);

create table clientmst (
  cstfirmnumber varchar(10),
  cstfinyear numeric(4),
  cstaccno varchar(20),
  cstname1 varchar(100),
  cstname2 varchar(100),
  cstname3 varchar(100),
  cstshortname varchar(100),
  cstaddr1 varchar(100),
  cstaddr2 varchar(100),
  cstaddr3 varchar(100),
  cstcity varchar(20),
  cststate varchar(20),
  cstzip varchar(10),
  cstpin varchar(10),
  cstfmcode varchar(20),
  cstintrostatus varchar(20),
  cstbankid varchar(20),
  cstbrnid varchar(20),
  cstpan varchar(10),
  cstkycst varchar(10),
  cstscheme varchar(20),
  cstbranchcode varchar(10),
  cstsubho varchar(10),
  cstaadharno varchar(12),
  cstarea varchar(50),
  cstleadscode varchar(20),
  cststatus varchar(10),
  cstmobile varchar(20),
  cstmisc18 varchar(20)
);

create table partymst (
  frmparty varchar(20),
  frmcity varchar(50)
);

create table statemst (
  frmcode varchar(20),
  frmstate varchar(50)
);

create table intb (
  intbencrypt varchar(20),
  intbedpname varchar(100)
);

create table inte (
  intebedpid varchar(20),
  inteedptid varchar(20),
  intbdptname varchar(100)
);

create table odis (
  actmisno2 varchar(20),
  actmisno3 varchar(50)
);

create table tagot (
  tagstr151 varchar(100),
  tagstr165 varchar(100),
  tagstr175 varchar(100),
  tagstr187 varchar(100),
  tagstr200 varchar(100),
  tagstr207 varchar(20),
  tagstr208 varchar(20),
  tagstr209 varchar(100),
  tagstr211 varchar(100)
);

create table clientother (
  cstaccno varchar(20),
  cstcurdealercd varchar(20)
);

create table dpmaster.cltstock (
  id varchar(10),
  accno varchar(20),
  picstatus varchar(20),
  kycagreedtvalue date
);

create table sovereign_oben_stkinfo (
  an_accno varchar(20),
  inddob date
);

create table tblcity (
  tabacode varchar(20),
  tabacodesc varchar(100)
);

create table clientbeneficiary (
  cstaccno varchar(20),
  cstbranchcode varchar(10),
  cstteamscode varchar(20),
  cstdealercd varchar(20),
  cstsubdealer varchar(20),
  cstintroducer varchar(20),
  cstcurdealercd varchar(20),
  cstsubbroker varchar(20),
  cstagreedtdt date,
  cstremarks varchar(200),
  cstbenname varchar(100),
  cstbenrel varchar(50),
  cstbenpan varchar(10),
  cstbenaddr1 varchar(100),
  cstbenaddr2 varchar(100),
  cstbenaddr3 varchar(100),
  cstbencity varchar(20),
  cstbenzip varchar(10),
  cstbenphone1 varchar(20),
  cstbenphone2 varchar(20),
  cstbenemail varchar(100),
  cstbensex char(1),
  cstbentot numeric(5),
  cstbentypeorg varchar(20)
);

create table vierstpr (
  main_code varchar(30),
  parameter_code varchar(20),
  parameter_desc_1 varchar(100)
);

create table exchange_master (
  firm_number varchar(10),
  exch_site varchar(10),
  sector varchar(10),
  description varchar(100),
  industry varchar(50),
  market_entry varchar(50),
  removal_date date
);

create table sector_tbl (
  sector varchar(10),
  description varchar(100),
  removal_date date
);

create table admn$echkmkr (
  cclg_clg_id varchar(10),
  year varchar(8),
  cexchange_cd varchar(10),
  cheq_num varchar(20),
  cheq_refn varchar(20),
  cond_id varchar(20),
  cpar_id varchar(20),
  ntrx_ordt numeric(8),
  cplace_id numeric(10),
  cclient_id numeric(10),
  ntrx_orderqty numeric(18,4),
  nchk_rate numeric(18,4),
  nchk_proceeds numeric(18,4),
  nchk_nseownqty numeric(18,4),
  nchk_nseclientqty numeric(18,4),
  nchk_nseproqty numeric(18,4),
  nchk_bseownqty numeric(18,4),
  nchk_bseclientqty numeric(18,4),
  nchk_bseproqty numeric(18,4),
  ntrx_mktrate numeric(18,4),
  nchk_nseavgrate numeric(18,4),
  nchk_bseavgrate numeric(18,4),
  mmisc_rmks varchar(200),
  cslip_no varchar(20),
  ccheque_no varchar(20),
  cdraw_at varchar(50),
  cdd_no varchar(20),
  nword_balqty numeric(18,4),
  cdpid varchar(20),
  cdpname varchar(100),
  nreceipt_qty numeric(18,4),
  cdelivery_ind varchar(1),
  cbank varchar(50),
  dclearing_dt numeric(8),
  dtyp_date numeric(8),
  dmod_date numeric(8),
  nchk_surqty numeric(18,4),
  nchk_surrat numeric(18,4),
  ctrx_surind varchar(1),
  ccpm_id varchar(20),
  cgrp_id varchar(20),
  datasessionid numeric(10),
  coperation varchar(10),
  mainstring varchar(200),
  substring varchar(200),
  backend varchar(20),
  dbfalias varchar(20)
);

create table itemtable (
  rverscd varchar(20),
  cstandardversclaimitems varchar(20),
  rlookupty varchar(30),
  irecctyp numeric(4),
  br1 numeric(10),
  br2 numeric(10),
  dunit numeric(10),
  cost numeric(18,4)
);

create table sil_ir_recd (
  irecctyp numeric(4),
  description varchar(100)
);

create table structureversionlookup (
  str_groupcode varchar(10),
  str_attributebusinessclass varchar(10),
  str_lookupvalue varchar(20),
  str_description varchar(100)
);

create table st01_lmhasexplanation (
  legacyid varchar(20),
  descrshort varchar(100),
  descrlong varchar(100),
  isdeleted varchar(1)
);

create table exchangeparameter (
  firmnumber varchar(10),
  cfinyear varchar(8),
  excode varchar(10),
  capptype varchar(10),
  cstatus varchar(50),
  centrymode varchar(50),
  cbillflag varchar(50),
  cactive varchar(50),
  cexname varchar(50),
  csegment varchar(50),
  cmembercode varchar(50),
  cclearingno varchar(50),
  nsttbuy numeric(18,4),
  nsttsell numeric(18,4),
  nsttdelbuy numeric(18,4),
  nsttdelsell numeric(18,4),
  nturnoverchg numeric(18,4),
  nsebifee numeric(18,4),
  cstampstate varchar(50),
  cstamptype varchar(50),
  cgststate varchar(50),
  cgstno varchar(50),
  csaccode varchar(50),
  ccontractprefix varchar(50),
  ncontractstartno numeric(18,4),
  cbillprefix varchar(50),
  croundoff varchar(50),
  csetttype varchar(50),
  cclgbank varchar(50),
  cclgaccno varchar(50),
  npayindays numeric(18,4),
  npayoutdays numeric(18,4),
  csettcycle varchar(50),
  nmaxbrokper numeric(18,4),
  nminbrokpaise numeric(18,4),
  nmaxbrokdel numeric(18,4),
  nminbrokdel numeric(18,4),
  ncttrate numeric(18,4),
  nipftrate numeric(18,4),
  nclearingchg numeric(18,4),
  ndpcharge numeric(18,4),
  csttround varchar(50),
  nstampdutybuy numeric(18,4),
  nstampdutysell numeric(18,4),
  nstampdutydel numeric(18,4),
  nstampmaxamt numeric(18,4),
  ngstrate numeric(18,4),
  ncgstrate numeric(18,4),
  nsgstrate numeric(18,4),
  csttaccode varchar(50),
  cturnaccode varchar(50),
  cstampaccode varchar(50),
  nsebirate numeric(18,4),
  neducess numeric(18,4),
  csebiaccode varchar(50),
  cgstaccode varchar(50),
  cclgaccode varchar(50),
  nmarginper numeric(18,4),
  nexposureper numeric(18,4),
  cmargintype varchar(50),
  nvarmargin numeric(18,4),
  nelmmargin numeric(18,4),
  nadhocmargin numeric(18,4),
  cinteropflag varchar(50),
  cccpcode varchar(50),
  ctradinghours varchar(50),
  nlotsize numeric(18,4),
  nticksize numeric(18,4),
  npriceband numeric(18,4),
  cfilepath varchar(50),
  cfileprefix varchar(50),
  cftphost varchar(50),
  cftpuser varchar(50),
  cftppassword varchar(50),
  cuploadfmt varchar(50),
  cdownloadfmt varchar(50),
  cbhavfmt varchar(50),
  ndeliveryper numeric(18,4),
  nauctionper numeric(18,4),
  ncloseoutper numeric(18,4),
  nshortpenalty numeric(18,4),
  nintrate numeric(18,4),
  ngracedays numeric(18,4),
  cholidaycal varchar(50),
  nsttmax numeric(18,4),
  ntranmax numeric(18,4),
  nbrokround numeric(18,4),
  nratedecimal numeric(18,4),
  ccontractfmt varchar(50),
  cbillfmt varchar(50),
  cprintflag varchar(50),
  cemailflag varchar(50),
  ncopies numeric(18,4),
  cmaker varchar(50),
  cchecker varchar(50),
  nversion numeric(18,4),
  cremarks varchar(50),
  nseqno numeric(18,4),
  cuserid varchar(50),
  nsttoption numeric(18,4),
  nsttfut numeric(18,4),
  ntofut numeric(18,4),
  ntoopt numeric(18,4),
  nstampfut numeric(18,4),
  nstampopt numeric(18,4),
  ccreatedby varchar(50),
  dcreatedon date,
  cmodifiedby varchar(50),
  dmodifiedon date,
  cipaddress varchar(50),
  cnarration varchar(50),
  cbranchcode varchar(50),
  cdefaultflag varchar(50)
);

create table id_m (
  firmcode numeric(10),
  id_sqno varchar(10),
  underly varchar(20),
  ex_dt date,
  ax_dt date,
  gn_no varchar(20),
  remiser varchar(1),
  exchange varchar(10),
  membercode varchar(10),
  stl_rflg varchar(1),
  led_cltyp varchar(5),
  leg numeric(2),
  trans_cat varchar(1),
  movement varchar(1),
  tot_mtm numeric(18,2),
  payin_amt numeric(18,2),
  payout_amt numeric(18,2)
);

create table gnhead (
  firmcode numeric(10),
  finyear numeric(4),
  ax_dt date,
  gn_no varchar(20),
  remiser varchar(1),
  exchange varchar(10),
  cl_code varchar(20),
  membercode varchar(10),
  orderno varchar(10),
  t_u varchar(10),
  branch_cd varchar(10),
  s_type varchar(1),
  multiplier numeric(8,2)
);

create table dpreason (
  code varchar(10),
  reason varchar(100)
);

create table contract (
  firmcode numeric(10),
  id varchar(20),
  symbol varchar(20),
  underly varchar(20),
  strikeprice numeric(18,2),
  opttype varchar(2),
  ex_dt date,
  isin varchar(12),
  buy_or_sell varchar(1),
  stl_price numeric(18,4),
  prc_base_uc numeric(18,4),
  len numeric(10),
  scripname varchar(100)
);

create table id (
  firmcode numeric(10),
  id varchar(20),
  symbol varchar(20),
  underly varchar(20),
  strikeprice numeric(18,2),
  opttype varchar(2),
  ex_dt date,
  buy_or_sell varchar(1),
  buy_uc numeric(18,4),
  sl_uc numeric(18,4),
  clpr_uc numeric(18,4),
  stklot numeric(10)
);

create table ldl6 (
  firmcode numeric(10),
  family varchar(20),
  familycodes varchar(20),
  tb_familycodes varchar(20),
  sphone varchar(20),
  radd varchar(100),
  radd1 varchar(100),
  ldl6_exg1_stat varchar(10),
  stat varchar(10),
  effect varchar(1)
);

create table optemail (
  firmcode numeric(10),
  email varchar(100)
);

create table exchangebooktype (
  firmcode numeric(10),
  exchange_cd varchar(10),
  booktype_cd varchar(10),
  description varchar(100)
);

create table tb_bankmaster (
  firmcode numeric(10),
  bank numeric(10),
  banker numeric(10),
  to_acno numeric(20),
  from_acno varchar(30),
  floating_limit numeric(18,2),
  isdefault varchar(1),
  optionbl varchar(1),
  displaybank numeric(1),
  effect varchar(1),
  orderno numeric(5)
);

create table tb_chqbook (
  firmcode numeric(10),
  finyear numeric(4),
  chqbktype varchar(10),
  bankcode varchar(10),
  refean varchar(20),
  chqlow numeric(10),
  chqhigh numeric(10),
  lastchqno numeric(10),
  threats varchar(10),
  effect varchar(1)
);

create table tb_iforder (
  firmcode numeric(10),
  finyear numeric(4),
  iford varchar(1),
  testp varchar(20),
  codes varchar(1),
  commonp varchar(20),
  intsub_terr varchar(20),
  intsub_scheme varchar(20),
  intcode varchar(20),
  dprefer_incentive numeric(1),
  intsubbr_cd varchar(10),
  intbrok_cd varchar(10),
  "freeze" date
);

create table angademand (
  firmcode numeric(10),
  demandno varchar(20)
);

create table pro_cli_m (
  firmcode numeric(10),
  finyear numeric(4),
  grp_cd varchar(5),
  pro_cli varchar(20),
  sh_name varchar(100),
  filler1 varchar(50),
  email_id varchar(100),
  cl_type varchar(5),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  firm_block varchar(1),
  firm_lock varchar(1),
  frozen_dt date
);

create table firmdb (
  firmcode numeric(10),
  finyear numeric(4),
  dbid varchar(4),
  dataexists varchar(5),
  dbfnamesf varchar(100),
  dbfnames varchar(100)
);

create table client1 (
  firmcode numeric(10),
  finyear numeric(4),
  cl_code varchar(20),
  long_name varchar(100),
  cl_type varchar(5),
  branch_cd varchar(10),
  sub_broker varchar(10),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  apcode varchar(10),
  pbranch varchar(10),
  filler2 varchar(50),
  frozen_dt date,
  t3_dt date,
  applycb varchar(1),
  firm_block varchar(1),
  firm_lock varchar(1),
  poaslipbno numeric(10),
  poaslipbleft numeric(10),
  poaslipbvalid varchar(1),
  medinet_cash_acid varchar(20),
  medinet_cash_seg varchar(10)
);

create table client2 (
  firmcode numeric(10),
  finyear numeric(4),
  cl_code varchar(20),
  long_name varchar(100),
  cl_type varchar(5),
  branch_cd varchar(10),
  sub_broker varchar(10),
  base_cat varchar(10),
  mandatorysebifetchd varchar(1),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  rmaddname varchar(100),
  frozen_dt date,
  firm_block varchar(1),
  firm_lock varchar(1)
);

create table dpmstg (
  dpmstgid numeric(10),
  firmcode numeric(10),
  cdslbeneficiaryid varchar(16),
  nsecmdpid varchar(16),
  apouserbranch varchar(10),
  familycode varchar(20),
  clientname varchar(100),
  clienttype varchar(10),
  shortdescription varchar(50),
  clientstatus varchar(10),
  introducer varchar(20),
  nsecmclientid varchar(20),
  nsepanno varchar(10),
  sebiregno varchar(20),
  nationality varchar(20),
  tradeaddress varchar(200),
  tradeaddcountry varchar(30),
  tradeaddline1 varchar(100),
  tradeaddline2 varchar(100),
  tradeaddline3 varchar(100),
  tradeaddline4 varchar(100),
  tradeaddpincode varchar(10),
  tradeaddphone varchar(20),
  tradeaddfax varchar(20),
  email_id varchar(100),
  mobileprefix varchar(5),
  mobileno varchar(15),
  other_email varchar(100),
  resi_phone varchar(20),
  resi_mobile varchar(15),
  resi_fax varchar(20),
  others varchar(100),
  corpo_office_email_id varchar(100),
  corpo_office_phone varchar(20),
  corpo_office_fax varchar(20),
  notes varchar(200),
  dualmarkflag varchar(1),
  dualmarkdate date,
  chequename varchar(100),
  tradelicensenumber varchar(30),
  tradelicenseexpirydate date,
  emailreq varchar(1),
  smsreqd varchar(1),
  tpflag varchar(1),
  ledgerbalance numeric(18,2),
  version numeric(5),
  lstupd_dt date,
  remiser varchar(1),
  exchange varchar(10),
  segment varchar(10),
  dpcode varchar(10),
  clientcode varchar(20),
  consid varchar(20),
  sebicatcode varchar(10),
  acstatus varchar(10),
  createdfrom varchar(20)
);

create table firmmaster (
  firmcode numeric(10),
  prodcode varchar(10),
  prodname varchar(100),
  prodabbr varchar(10),
  minbrok1 numeric(12,4),
  minbrok2 numeric(12,4),
  minbrok3 numeric(12,4)
);

create table exg (
  firmcode numeric(10),
  branch_cd varchar(10),
  hocode varchar(10),
  full_name varchar(100),
  exchange varchar(10),
  bookno varchar(10),
  group_cd varchar(5),
  zflag varchar(1),
  flag varchar(1),
  letter varchar(10)
);

create table exchange_cm (
  firmcode numeric(10),
  company_code varchar(10),
  segment varchar(10),
  sequence_type varchar(2),
  series_type varchar(1),
  id_sqno varchar(10),
  id_type varchar(1),
  start_series numeric(10),
  end_series numeric(10)
);

create table courier_m (
  firmcode numeric(10),
  finyear numeric(4),
  cour_code varchar(10),
  cour_name varchar(100),
  trn_events varchar(10),
  calculate varchar(1),
  ext_pslip varchar(1),
  doc_value numeric(18,2),
  cour_org varchar(50),
  cour_type varchar(10),
  product varchar(20),
  member varchar(20),
  cour_deals varchar(10),
  cour_pay varchar(10),
  cour_cash varchar(10),
  cour_recon varchar(10),
  cour_attd varchar(10),
  cour_line varchar(10),
  jrname varchar(50),
  other varchar(50),
  sr_name varchar(50),
  frozen_dt date
);

create table dpd_isin (
  firmcode numeric(10),
  id_sqno varchar(10),
  isin varchar(12)
);

create table curmarg (
  clcode varchar(20),
  marginscan numeric(18,2),
  bsloss numeric(18,2),
  bslscpln numeric(18,2),
  status varchar(10),
  mglpcnt numeric(8,2),
  mgldate date,
  subbrho varchar(10),
  family varchar(20),
  subfamily varchar(20),
  dealer varchar(20),
  curdealer varchar(20),
  subbrcode varchar(20),
  teamleader varchar(20),
  introducer varchar(20)
);

create table v_curmargin_e (
  firmnumber varchar(10),
  financialyear numeric(8),
  clcode varchar(20),
  clstatus varchar(10),
  compcode varchar(10),
  margin_curr1 numeric(18,2),
  margin_curr2 numeric(18,2),
  margin_curr3 numeric(18,2),
  margin_curr4 numeric(18,2),
  margin_curr1_4 numeric(18,2),
  sbc_losses numeric(18,2),
  sbc_losses_curr numeric(18,2),
  subbrho varchar(10),
  family varchar(20),
  subfamily varchar(20),
  dealer varchar(20),
  curdealer varchar(20),
  subbrcode varchar(20),
  teamleader varchar(20),
  introducer varchar(20)
);

create table relationship_onl (
  firmnumber varchar(10),
  financialyear numeric(8),
  compcode varchar(10),
  usertype varchar(1),
  username varchar(50)
);

create table mm_excmarginview (
  firmnumber varchar(10),
  exchangecode varchar(10),
  booktypeid varchar(10),
  period_value numeric(18,2),
  drcr varchar(1),
  contractid varchar(20),
  margincode varchar(10),
  custom_file varchar(30)
);

create table md_contractmaster (
  contractid varchar(20),
  producttype varchar(10),
  expirydate numeric(18,4),
  optiontype varchar(2),
  exerciseprice numeric(18,4),
  underlyingcode varchar(20),
  custom_file varchar(30)
);

create table mm_cntmargintran (
  firmnumber varchar(10),
  exchangecode varchar(10),
  subsegmentcode varchar(10),
  transactiondate date,
  instrreccode varchar(20),
  dramount numeric(18,4),
  yearno numeric(4),
  callputind numeric(1),
  eodrandom numeric(10),
  callputexerciseprice numeric(18,4),
  cpvalue varchar(10)
);

create table msajag.setup_client_info (
  partycode varchar(20),
  checkowncredit varchar(1)
);

create table msajag.msaj_process_margin_futures (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  span_poat numeric(18,2)
);

create table msajag.msaj_process_margin_com (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  ecom_poat numeric(18,2)
);

create table msajag.msaj_process_margin_cd (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  ecom_poat numeric(18,2),
  espan_poat numeric(18,2)
);

create table msajag.msaj_process_margin_mcd (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  ecom_poat numeric(18,2),
  espan_poat numeric(18,2)
);

create table msajag.msaj_process_margin_20xx (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  ecom_poat numeric(18,2),
  espan_poat numeric(18,2)
);

create table msajag.msaj_process_margin_ndx (
  firmnumber varchar(10),
  party_code varchar(20),
  summarydate date,
  run_no numeric(5),
  mode varchar(10),
  ecom_poat numeric(18,2),
  espan_poat numeric(18,2)
);

create table msajag.process_margin_summary (
  firmnumber varchar(10),
  summarydate date,
  party_code varchar(20),
  partynamee varchar(100),
  branchcode varchar(10),
  partycode varchar(20),
  run_no numeric(5),
  total_requirement numeric(18,2),
  adhoc_initial numeric(18,2),
  adhoc_var numeric(18,2),
  adhoc_premium numeric(18,2),
  adhoc_cr_total numeric(18,2),
  additional_margin numeric(18,2),
  full_physical_requirement numeric(18,2),
  non_full_physical_requirement numeric(18,2),
  total_physical_requirement numeric(18,2),
  pendingadhoc numeric(18,2),
  spreadcredit numeric(18,2),
  go_initial_margin numeric(18,2),
  go_var_margin numeric(18,2),
  go_premium_margin numeric(18,2),
  go_cr_total numeric(18,2),
  t1_dummy numeric(18,2),
  curr_liq_gross_credits numeric(18,2),
  delv_mark_to_market numeric(18,2),
  withdrawal_amt numeric(18,2),
  spanpartoff90per numeric(18,2),
  extremelossmargin numeric(18,2),
  collapsemarginflag numeric(1),
  phytenderedpartoff1per numeric(18,2),
  deltenderedpartoff2per numeric(18,2),
  addpartoff1per numeric(18,2),
  ntpccpaid numeric(18,2),
  ordermargin numeric(18,2),
  credits numeric(18,2),
  optionelm numeric(18,2),
  optionpremium numeric(18,2)
);

create table msajag.accbillvaluevw_new (
  partycode varchar(20),
  party_code varchar(20),
  exchange varchar(10),
  segment varchar(10)
);

create table msajag.process_run (
  filename varchar(100),
  exchange varchar(10),
  segment varchar(10),
  run_no numeric(5),
  busdate date
);

create table msajag.client2 (
  party_code varchar(20),
  sebi_dp_flag varchar(1)
);

create table msajag.dpmargin_info (
  firmnumber varchar(10),
  fin_year numeric(4),
  dpstatus varchar(10),
  exchange varchar(10),
  segment varchar(10),
  clientid varchar(20),
  fromdate date,
  todate date
);

create table msajag.margin_net (
  partycode varchar(20),
  netdueamount numeric(18,2)
);

create table msajag.crystal_summary_nse2cm (
  business_date date,
  party_code varchar(20),
  premiummargin numeric(18,2),
  total_margin numeric(18,2),
  initial_margin numeric(18,2),
  var_margin numeric(18,2)
);

create table poa_mapping (
  display_id numeric(10),
  start_date date,
  end_date date
);

create table poa_segments (
  display_id numeric(10),
  exchange varchar(10),
  segment varchar(10),
  party_code varchar(20)
);

create table rep_initial_margin (
  create_date date,
  party_code varchar(20),
  exchange varchar(10),
  segment varchar(10),
  acc_type varchar(1),
  extreme_loss_margin numeric(18,2),
  hedge_initial_margin numeric(18,2),
  hedge_exposure_margin numeric(18,2),
  hedge_premium_margin numeric(18,2),
  tot_spread_credit numeric(18,2)
);

create table globalsharedb.scripmaster (
  seriescode varchar(20),
  scripname varchar(100),
  instrumenttype varchar(10),
  active varchar(1)
);

create table dmat.custposition (
  firmnumber varchar(10),
  dpacct varchar(20),
  custname varchar(100),
  seriescode varchar(20),
  positiondate date,
  qty numeric(18,4),
  pledgeqty numeric(18,4),
  marginqty numeric(18,4)
);

create table dmat.custholding (
  firmnumber varchar(10),
  dpacct varchar(20),
  custname varchar(100),
  holdingdate date,
  freeqty numeric(18,4),
  pledgeqty numeric(18,4),
  lockinflag varchar(1)
);

create table dmat.custobligation (
  firmnumber varchar(10),
  dpacct varchar(20),
  custname varchar(100),
  transactiondate date,
  obligationqty numeric(18,4),
  settled varchar(1)
);

create table dmat.clientdpmaster (
  firmnumber varchar(10),
  financialyear numeric(8),
  dpacct varchar(20),
  codeoriginalcode varchar(20),
  branchcode varchar(10),
  familycode varchar(20),
  subfamilycode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  crossdealercode varchar(20),
  teamcode varchar(20),
  introducercode varchar(20),
  accountstatus varchar(1),
  openingdate date,
  closingdate date
);

create table dmat.clientspanmargin (
  firmnumber varchar(10),
  dpacct varchar(20),
  clientname varchar(100),
  margindate date,
  spanmargin numeric(18,2),
  exposuremargin numeric(18,2),
  totalmargin numeric(18,2),
  marginpaid numeric(18,2)
);

create table dmat.clientprofile (
  firmnumber varchar(10),
  financialyear numeric(8),
  dpacct varchar(20),
  profiletype varchar(1)
);

create table exchangemaster (
  firm_nm varchar(10),
  exmcode varchar(10),
  exrate numeric(18,4),
  update_dat date,
  update_usr varchar(20)
);

create table clientsegment (
  firmnumber varchar(10),
  clientcode varchar(20),
  segment varchar(10),
  subheadcode varchar(10),
  activationdate date,
  deactivationdate date
);

create table familymaster (
  firmnumber varchar(10),
  familycode varchar(20),
  familyname varchar(100)
);

create table cashtrades (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buysell char(1),
  tradetype char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  brokerage numeric(18,4),
  scripcode varchar(20)
);

create table gttaxable_exposure_bm (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buyqty numeric(18,4),
  buyvalue numeric(18,4),
  sellqty numeric(18,4),
  sellvalue numeric(18,4),
  brokerage numeric(18,4)
);

create table refundadjust (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  refundamount numeric(18,4)
);

create table tmarketrates (
  firm_number varchar(10),
  isin_code varchar(12),
  settlementdate date,
  closeprice numeric(18,4),
  msetofflag numeric(1),
  settlementtype varchar(3)
);

create table ldlimitbal_tmp (
  firmcode varchar(10),
  accode varchar(20),
  scripcode varchar(20),
  tranrdate date,
  loginid varchar(20)
);

create table settlementmaster (
  firmnumber varchar(10),
  financialyear numeric(8),
  exchangecode varchar(10),
  booktypecode varchar(10),
  settlementno numeric(10),
  segment varchar(10),
  settlementtype varchar(10),
  startdate date,
  enddate date,
  opentime varchar(8),
  closetime varchar(8),
  workdate date,
  payindate date,
  payoutdate date,
  auctiondate date,
  closingdate date,
  description varchar(100),
  closeflag numeric(1),
  status char(1),
  tradestarttime varchar(8),
  tradeendtime varchar(8),
  deliverydate date,
  remarks varchar(100)
);

create table fotrades (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  scripcode varchar(20),
  expirydate date,
  strikeprice numeric(18,4),
  optiontype varchar(2),
  buysell char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  brokerage numeric(18,4),
  bfflag numeric(1)
);

create table cldbf_acct (
  firm_cd varchar(10),
  fin_year numeric(4),
  branch_cd varchar(10),
  cl_code varchar(20),
  tcode varchar(10),
  custodyclient varchar(3),
  exc_cd varchar(10),
  service_tax varchar(10),
  service_tax_type varchar(10),
  insurance_chrg_type varchar(10),
  insurance_perc numeric(12,4),
  ins_upto numeric(16,2),
  sebi_tax varchar(10),
  brok_app_id varchar(10),
  brok_sch_fr_dt date,
  brok_sch_tot_dt date,
  stt_applicable varchar(3),
  client_type varchar(10),
  exp_dt_date date,
  minimum_brok_app_amc numeric(16,2),
  exaccgrpcd varchar(10),
  trade_brokerage_mode varchar(10),
  user_id varchar(20),
  subbroker varchar(10),
  instructionexch varchar(10),
  instructionsp varchar(10),
  instructioncm varchar(10),
  exettd varchar(3),
  categorycd varchar(10),
  fathhusfname varchar(100),
  date10 date,
  name2 varchar(100)
);

create table pqr_acct_b (
  acc_code varchar(10),
  branch_name varchar(100),
  eff_fr_dt date,
  eff_to_dt date
);

create table party_mst (
  acc_cd varchar(20),
  l_name varchar(100),
  eff_fr_dt date,
  eff_to_dt date,
  tel varchar(20),
  tel_mob varchar(20),
  email varchar(100),
  website_add varchar(100),
  bank_name varchar(100),
  ac_nmbr varchar(30),
  br_name varchar(100),
  br_add1 varchar(200),
  party_pan_gir_no varchar(20),
  party_pan_gir_date date
);

create table party_general (
  party_code varchar(20),
  msei_memb_no varchar(20),
  use2_memb_no varchar(20),
  kya_sr_no varchar(20),
  account_no varchar(30),
  feedtype varchar(10)
);

create table pqr_cm_master (
  firm_cd varchar(10),
  indcd varchar(10),
  branch_cd varchar(10),
  branch_name varchar(100),
  invisible varchar(1),
  exchdisplay varchar(20)
);

create table pqr_zn_master (
  firm_cd varchar(10),
  zone_cd varchar(10),
  zone_name varchar(100),
  region_cd varchar(10),
  region_name varchar(100),
  head_cd varchar(10),
  head_name varchar(100)
);

create table t (
  firm_cd varchar(10),
  isin varchar(12),
  isin_desc varchar(100)
);

create table party_br_mast (
  party_code varchar(20),
  br_type varchar(10),
  br_cd varchar(10),
  br_name varchar(100),
  apply_min_brok varchar(1),
  n_brok numeric(12,4)
);

create table party_br_type (
  br_cd varchar(10),
  br_typ_name varchar(100)
);

create table cldbf_bankdet (
  party_code varchar(20),
  micr_no varchar(20),
  bank_acct_no varchar(30),
  bank_acct_type varchar(10),
  other_bank_ac_no varchar(30),
  other_bank_ac_type varchar(10),
  def_acc_flag varchar(1),
  user_id varchar(20)
);

create table bank_upd (
  ac_cd varchar(20),
  bank_code varchar(10),
  bank_name varchar(100)
);

create table mbrokslab (
  abserial varchar(20),
  qty_slab_from numeric(18,4),
  qty_slab_to numeric(18,4),
  amount_slab_from numeric(18,2),
  amount_slab_to numeric(18,2),
  brokerage_rate numeric(12,4)
);

create table cmpscrips (
  firm_number varchar(10),
  exchange varchar(10),
  segment varchar(10),
  scrips_broketype varchar(4),
  scrips_branchcode varchar(10),
  scrips_subbroker varchar(10),
  scrips_clientcode varchar(20),
  scrips_scripirevl varchar(20)
);

create table exchtab (
  exch_code varchar(10),
  exch_name varchar(100),
  company_code varchar(10)
);

create table bookhdr (
  firm_number varchar(10),
  exch_code varchar(10),
  location_code varchar(10),
  book_no numeric(10)
);

create table delhold (
  settid varchar(10),
  setmid varchar(10),
  drcr numeric(10),
  acctrno varchar(20),
  scrip_code varchar(20),
  qty numeric(18,4)
);

create or replace function ac_conv.get_isocode_name(p_bcode numeric) returns varchar as $$
declare
  lc_isocode varchar(3);
begin
  select isocode into lc_isocode from ac_currency where ccy_bcode = p_bcode;
  return lc_isocode;
end;
$$ language plpgsql;

create or replace function to_char(p_date timestamp, p_format text, p_nls text) returns text as $$
begin
  return pg_catalog.to_char(p_date, p_format);
end;
$$ language plpgsql;

create or replace function getdate() returns timestamp as $$
begin
  return localtimestamp(0);
end;
$$ language plpgsql;

create or replace view all_tables as select upper(n.nspname)::varchar(128) as owner, upper(c.relname)::varchar(128) as table_name, to_char(s.last_analyze, 'YYYY-MM-DD HH24:MI:SS')::varchar(19) as last_analyzed from pg_class c join pg_namespace n on n.oid = c.relnamespace left join pg_stat_all_tables s on s.relid = c.oid where c.relkind in ('r', 'p');

create or replace function sil_ir_recd_code(tnRecctyp numeric) returns varchar as $$
begin
  return (select description from sil_ir_recd where irecctyp = tnRecctyp);
end;
$$ language plpgsql;

create or replace function rowid(anyelement) returns varchar language sql immutable as $$ select md5($1::text)::varchar $$;

create or replace function rowidtochar(varchar) returns varchar language sql immutable as $$ select $1 $$;

create or replace function to_date(timestamp without time zone) returns timestamp without time zone language sql immutable as $$ select date_trunc('day', $1) $$;

create or replace function todate(date) returns date language sql immutable as $$ select $1 $$;

create table if not exists mstapp.mst_firm (firm_cd varchar(10), firm_name varchar(100), firmname varchar(100));
