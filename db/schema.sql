-- Datum's own tables, views and database code that the jobs read (PostgreSQL with orafce;
-- plain DDL that Oracle also takes where possible).

create schema if not exists ac_conv;

create schema if not exists dpmaster;

create schema if not exists telraria;

create schema if not exists pkg_fut_demat_processing;

create schema if not exists tranposplus;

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
  emailflag char(1),
  clientname varchar(100),
  email varchar(100),
  phone varchar(20),
  city varchar(50),
  pincode varchar(10),
  address1 varchar(100),
  address2 varchar(100),
  address4 varchar(100),
  subbroker varchar(20),
  opco varchar(10),
  clienttype varchar(10),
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
  finalisedate date,
  margin varchar(1)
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
  cstemail varchar(100),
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

create table acmaster (
  firmnumber varchar(10),
  accode varchar(20),
  acname varchar(100),
  actype varchar(2),
  groupcode varchar(10),
  branchcode varchar(10),
  subbrokercode varchar(20),
  familycode varchar(20),
  address1 varchar(100),
  address2 varchar(100),
  city varchar(50),
  state varchar(50),
  pincode varchar(10),
  phone varchar(20),
  mobile varchar(20),
  email varchar(100),
  pan varchar(10),
  gstno varchar(20),
  bankname varchar(100),
  bankacno varchar(30),
  ifsc varchar(11),
  active char(1),
  opbalance numeric(18,2),
  createdon date,
  subfamilycode varchar(20),
  teamleadercode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  introducer varchar(20),
  relationshipmgr varchar(20),
  activeflag char(1),
  isin varchar(12)
);

create table acgroup (
  firmnumber varchar(10),
  groupcode varchar(10),
  groupname varchar(100),
  grouptype char(1),
  parentgroup varchar(10)
);

create table acbranchmap (
  firmnumber varchar(10),
  accode varchar(20),
  branchcode varchar(10)
);

create table acbalance (
  firmnumber varchar(10),
  finyear numeric(4),
  branchid varchar(10),
  accountcode varchar(20),
  opening numeric(18,2),
  debit numeric(18,2),
  credit numeric(18,2),
  closing numeric(18,2)
);

create table cm_firm (
  firm_id varchar(10),
  firm_typecode varchar(10),
  phone varchar(20),
  fax varchar(20),
  directphone varchar(20),
  directfax varchar(20),
  emailaddr varchar(100),
  collection varchar(20),
  showonportal numeric(1),
  letterhead varchar(100),
  timezone varchar(50),
  tz_standardname varchar(50),
  tz_daylightname varchar(50),
  tz_offsetminutes numeric(4),
  tz_offsethours numeric(4),
  tz_offsetmonths numeric(4),
  tz_offsetdays numeric(4),
  defaultcity varchar(50),
  defaultstate varchar(50),
  defaultcountry varchar(50),
  active numeric(1),
  settingsoptions varchar(100)
);

create table clientscripbrokerage (
  firmnumber varchar(10),
  clientcode varchar(20),
  exchange varchar(10),
  booktype varchar(10),
  scripcode varchar(20),
  fromdate date,
  todate date,
  tradebrokerage numeric(18,4),
  deliverybrokerage numeric(18,4),
  minimumbrokerage numeric(18,4),
  active numeric(1)
);

create table cashtrades (
  scripcode varchar(20),
  tradetype char(1),
  terminalid varchar(20),
  tradetime timestamp,
  buyincode varchar(20),
  branchcode varchar(10),
  productcode varchar(10),
  ctclid varchar(20),
  saudatype char(1),
  symbol varchar(20),
  underlying varchar(20),
  segment varchar(10),
  expirydate date,
  strikeprice numeric(18,4),
  optiontype varchar(5),
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buysell char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  brokerage numeric(18,4),
  csrmtrade numeric(10) default 0
);

create table family_segactivate (
  col_firm_no varchar(10),
  col_fincyrfor varchar(8),
  col_family_code varchar(20),
  col_family_name varchar(100),
  col_client_code varchar(20),
  col_segment varchar(10),
  col_activedate date,
  col_activecmbrk numeric(1),
  col_process_isempty varchar(1)
);

create table actrights (
  firm_number varchar(10),
  user_id varchar(20),
  exch_code varchar(10),
  location_code varchar(10),
  book_no numeric(10),
  active numeric(1)
);

create table slipbook0001 (
  cunicodenumber varchar(20),
  cpeillnumber varchar(20),
  cdeductibleexplanation varchar(100),
  crecordtype varchar(10),
  cclientcode varchar(20),
  nfromslipno numeric(10),
  ntoslipno numeric(10),
  dissuedate date,
  cstatus varchar(20),
  cissuedby varchar(20),
  cremarks varchar(100)
);

create table demattrans (
  firmnumber varchar(10),
  dpfirmnumber varchar(10),
  exchgseg_code varchar(10),
  booktype varchar(10),
  sett_no numeric(10),
  billdate date,
  orderdate date,
  party_code varchar(20),
  scrip_cd varchar(20),
  qty numeric(18,4),
  trans_cat char(1),
  scheme_code numeric(10),
  posted_branch numeric(10),
  tmcode numeric(4),
  dptype varchar(10),
  regn_type1 varchar(20),
  transtable varchar(20),
  cursplscmcode varchar(20),
  deslcmcode varchar(20),
  consaddress numeric(10),
  suppressdpid numeric(10),
  stt_type varchar(10),
  coordinationflag varchar(10),
  unitissuewef date,
  incomfrom varchar(20),
  pay_date date,
  filler2 varchar(20),
  mtmamt numeric(18,4),
  cordnflag varchar(10),
  marginuni varchar(10),
  trade_plus_filler3 varchar(20),
  sub_broker varchar(20),
  trader varchar(20),
  branch_cd varchar(20),
  iaccountmanager varchar(20),
  sub_broker_cd varchar(20),
  remisier_code varchar(20),
  finyear numeric(4)
);

create table bills (
  firmnumber varchar(10),
  financialyear numeric(8),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  clientcode varchar(20),
  billno numeric(10),
  billdate date,
  duedate date,
  billamount numeric(18,2),
  brokerage numeric(18,2),
  servicetax numeric(18,2),
  stt numeric(18,2),
  stampduty numeric(18,2),
  branchcode varchar(10),
  billdata varchar(200),
  zrawbill varchar(100),
  response_received varchar(20),
  inbranch varchar(10),
  curbranch varchar(10),
  curch varchar(10),
  book_type varchar(20)
);

create table openingbalances (
  firmnumber varchar(10),
  clientcode varchar(20),
  openingbalance numeric(18,2),
  balancetype char(1)
);

create table ledger (
  firmnumber varchar(10),
  accode varchar(20),
  voucherdate date,
  debit numeric(18,2),
  credit numeric(18,2),
  subheadcode varchar(20),
  voucherstatus char(1),
  exchange varchar(10),
  trandate date
);

create table companydetails (
  firmnumber varchar(10),
  financialyear varchar(8),
  companyname varchar(100),
  mailformat numeric(2),
  mailtemplate varchar(4000),
  shortagemailheader varchar(4000),
  shortagemailfooter varchar(4000),
  bulktransferdefaultformat numeric(2)
);

create table ldjobtotal (
  jobcode varchar(20),
  name varchar(100),
  jobtotal numeric(18,2)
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
  scripname varchar(100),
  segment varchar(10),
  unitoftrading varchar(10),
  unitofmeasurement varchar(10),
  baseunit numeric(18,4),
  equivalentunit numeric(18,4),
  multiplier numeric(18,4),
  denominator numeric(18,4),
  factor numeric(18,4),
  divisor numeric(18,4),
  uploadflag numeric(1)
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
  effect varchar(1),
  letter varchar(10)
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
  frozen_dt date,
  letter varchar(10)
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
  medinet_cash_seg varchar(10),
  letter varchar(10)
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
  firm_lock varchar(1),
  party_code varchar(20),
  party_name varchar(100),
  branch_code varchar(10),
  partyfirmcode varchar(20),
  professionaltag varchar(20),
  commodity_invstype varchar(20),
  invstment_priority varchar(20),
  sebiregn varchar(30),
  sttflag varchar(1),
  dispatch_mode varchar(1),
  familycode varchar(20),
  subfamilycode varchar(20),
  subbroker varchar(20),
  cntlanciallead varchar(20),
  introducer varchar(20),
  letter varchar(10)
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

create table scrip2 (
  scrip_cd varchar(20),
  long_name varchar(100)
);

create table members (
  firmnumber varchar(10),
  membercode varchar(20),
  accno varchar(20),
  name varchar(100),
  address1 varchar(100),
  address2 varchar(100),
  address3 varchar(100),
  svccharge numeric(18,2),
  branchnumber varchar(10)
);

create table branch (
  branchnumber varchar(10),
  branchname varchar(100),
  branchcode varchar(10),
  branchdesc varchar(100),
  zonecode varchar(10),
  regioncode varchar(10),
  gstin varchar(20)
);

create table poadata (
  finyear numeric(4),
  accno varchar(20),
  poadate date,
  poastatus varchar(10),
  inldgvalue numeric(18,2),
  pospullvalue numeric(18,2),
  okconslntval numeric(18,2)
);

create table internalmktshortage (
  firmnumber varchar(10),
  exchange varchar(10),
  booktypecode varchar(10),
  settlementno numeric(10),
  clientcode varchar(20),
  scripcode varchar(20),
  markettype varchar(2),
  shortqty numeric(18),
  deliveredqty numeric(18),
  buyqty numeric(18),
  sellqty numeric(18),
  updatedon timestamp
);

create table shortageaffixformat (
  firmnumber varchar(10),
  affixformat varchar(100)
);

create table clientdelivery (
  firmnumber varchar(10),
  finyear numeric(4),
  exchange varchar(10),
  settlement_type varchar(10),
  recordno numeric(10),
  clientcode varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  branchcode varchar(10),
  productcode numeric(4),
  obligationqty numeric(18),
  deliveredqty numeric(18),
  marketrate numeric(18,4),
  deliverydate date,
  nodelivery numeric(1)
);

create table physicaldelivery (
  firmnumber varchar(10),
  finyear numeric(4),
  exchange varchar(10),
  settlement_type varchar(10),
  recordno numeric(10),
  clientcode varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  quantity numeric(18),
  deliverydate date,
  status varchar(2)
);

create table dematdelivery (
  firmnumber varchar(10),
  finyear numeric(4),
  exchange varchar(10),
  settlement_type varchar(10),
  recordno numeric(10),
  clientcode varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  quantity numeric(18),
  deliverydate date,
  status varchar(2),
  dpid varchar(20)
);

create table sbucutoff (
  firmnumber varchar(10),
  financialyear varchar(8),
  cutoffflag char(1),
  cutofftime timestamp,
  cutoffdate timestamp
);

create table deliveryparameter (
  firmnumber varchar(10),
  includeholding char(1)
);

create table tradeconfirmation (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  exchange varchar(10),
  settlementno numeric(10),
  buysell char(1),
  quantity numeric(18),
  marketrate numeric(18,4),
  productcode numeric(4),
  branchcode varchar(10),
  trandate timestamp,
  tradestatus char(1)
);

create table stockholding (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  exchangecode varchar(10),
  holdingdate date,
  quantity numeric(18),
  gcbranchid varchar(10),
  gcregionid varchar(10),
  gczoneid varchar(10),
  productcode numeric(4)
);

create table dglite_connection (
  dglitecode varchar(10),
  pathname varchar(500)
);

create table transit_revoke (
  firmno varchar(10),
  finyear numeric(4),
  caseno varchar(20),
  revokedrecid varchar(20),
  company_id numeric(10),
  shorttype varchar(1),
  shortwt numeric(18,4),
  internalshortwt numeric(18,4),
  settflag varchar(5),
  ereject_flag varchar(4),
  auctionremarks varchar(100),
  receiptslipno varchar(20),
  bookno varchar(20),
  pledged_pouch varchar(20),
  torevno numeric(18,4)
);

create table schememaster (
  caseno varchar(20),
  casereccode varchar(20),
  company_id numeric(10),
  dglitecode varchar(10)
);

create table loanmaster (
  firmno varchar(10),
  finyear numeric(4),
  caseno varchar(20),
  company_id numeric(10),
  companyrefno varchar(20),
  branchcode varchar(10),
  internalfilter varchar(10),
  loanidwithoutseg varchar(20),
  loantype varchar(1),
  dealerno varchar(10),
  currentdealerno varchar(10),
  currentdealercode varchar(10),
  dealercode varchar(10),
  teamleadercode varchar(10),
  introducercode varchar(10),
  appraisercode varchar(10),
  relationship varchar(10),
  familycode varchar(10),
  subfamilycode varchar(10)
);

create table branchmaster (
  firmno varchar(10),
  codeno varchar(10),
  brnid varchar(10),
  branch_code varchar(10),
  branch_name varchar(100),
  branch_acronym varchar(20),
  subregion_code varchar(10),
  region_code varchar(10),
  zonal_code varchar(10),
  jrcode varchar(20),
  branchact varchar(1),
  fmcode varchar(10),
  yearcode numeric(8),
  cpbasic numeric(18,4),
  firmnumber varchar(10),
  branchcode varchar(10),
  branchname varchar(100)
);

create table ldx_mas1010 (
  firmcode varchar(10),
  bookcode varchar(10),
  incode varchar(20),
  invserial numeric(10),
  custcode varchar(20)
);

create table ldx_fin0070 (
  billbookcode varchar(10),
  finbook varchar(2),
  finyear numeric(4)
);

create table books (
  maxbooknum numeric(10),
  lastbooknum numeric(10)
);

create table opbook (
  booktype numeric(10),
  oldbooknum numeric(10),
  newbooknum numeric(10),
  tran_reference varchar(20),
  internalcode varchar(20),
  rate numeric(18,4),
  marketrate numeric(18,4),
  acccode varchar(20),
  counter_engcode varchar(20),
  type varchar(2),
  clientname varchar(100),
  clientengcode varchar(20),
  clientcenter varchar(20),
  booktype_english varchar(1),
  taxapplicable numeric(3),
  notesbookflag numeric(3),
  note_slipnum numeric(10),
  dematexchange varchar(10),
  reversebooktype varchar(10),
  use_id varchar(20),
  write_date timestamp,
  firm_number varchar(10),
  trandate date,
  funct varchar(1)
);

create table positioncloseout (
  firmnumber varchar(10),
  oldrecord numeric(10),
  newrecord numeric(10),
  exchange varchar(10),
  recordno numeric(10),
  booktypecode varchar(10),
  transactiondate date,
  transactiontype varchar(10),
  accountnumber varchar(100),
  transactionamount numeric(18,4),
  ctrlunit varchar(1),
  quantity numeric(18,4),
  linequantity numeric(18,4),
  articlecode varchar(2),
  articlename varchar(5),
  salespunit numeric(18,4),
  salesptotclass varchar(2),
  salespt numeric(18,4),
  idclusterflag varchar(2),
  slipno varchar(100),
  rowno numeric(10)
);

create table positionoccurrence (
  firmnumber varchar(10),
  oldrecord numeric(10),
  exchange varchar(10),
  booktypecode varchar(10),
  recordno numeric(10),
  occurno varchar(20),
  occurregister varchar(16),
  baleno varchar(8),
  baleorderno varchar(8),
  accountnumber varchar(100)
);

create table invsys (
  cfieldname varchar(10),
  p1 numeric(10),
  p2 numeric(10)
);

create table provauctiondr (
  nstockexchange numeric(1),
  p1access numeric(10),
  cbookcode varchar(10),
  cbooktype varchar(10),
  cdocno varchar(20),
  nissueqty numeric(18,4),
  nrateperunit numeric(18,4),
  nvalue numeric(18,4),
  ccompkey varchar(20),
  nissuenos numeric(10),
  nuniqueid numeric(10),
  cfirmnumber varchar(10),
  dvoucherdate date,
  cstockexcode varchar(20),
  p2access numeric(10)
);

create table provauctionstock (
  nposted numeric(1),
  p1access numeric(10),
  cbookcode varchar(10),
  cbooktype varchar(10),
  cdocno varchar(20),
  nissueqty numeric(18,4),
  nrateperunit numeric(18,4),
  nvalue numeric(18,4),
  ccompkey varchar(20),
  nissuenos numeric(10),
  nuniqueid numeric(10),
  cfirmnumber varchar(10),
  lsvoucherno varchar(20),
  dvoucherdate date
);

create table provauctionmodule (
  p1access numeric(10),
  cbookcode varchar(10),
  cbooktype varchar(10),
  nuniqueid numeric(10),
  ciedisno varchar(30),
  cmoduledel varchar(30),
  cvoucherdate varchar(1),
  cfirmnumber varchar(10),
  cstockexcode varchar(20)
);

create table shortpositions (
  firmnumber varchar(10),
  exchangecode varchar(10),
  booktypecode varchar(10),
  settlementno numeric(10),
  shorttype char(1),
  internalcode varchar(20),
  clientcode varchar(20),
  clientname varchar(100),
  scripcode varchar(20),
  buysell char(1),
  quantity numeric(18,4),
  rate numeric(18,4),
  transactiondate date
);

create table standardrates (
  exchangecode varchar(10),
  scripcode varchar(20),
  stdrate numeric(18,4)
);

create table notionaldemat (
  firmnumber varchar(10),
  finyear numeric(4),
  clientcode varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  exchangecode varchar(10),
  settlementno numeric(10),
  segment varchar(10),
  subbrokerid varchar(20),
  brcategory varchar(10),
  participantcode varchar(20),
  quantity numeric(18)
);

create table tmp_filename (
  filename varchar(500)
);

create table internalsettlement (
  firmnumber varchar(10),
  financialyear numeric(8),
  exchange varchar(10),
  settlementno numeric(10),
  settlement_type varchar(10),
  internalcode varchar(20),
  clientcode varchar(20),
  quantity numeric(18),
  status char(1),
  trandate date,
  scripcode varchar(20)
);

create table dematcharges (
  firmnumber varchar(10),
  finyear numeric(8),
  exchange varchar(10),
  settlementno numeric(10),
  settlement_type varchar(10),
  clientcode varchar(20),
  dpid varchar(20),
  booktype numeric(3),
  branchid varchar(10),
  charges numeric(18,2),
  servicetax numeric(18,2),
  clearingcharges numeric(18,2),
  trandate date
);

create table demataccount (
  firmcode varchar(10),
  finyear numeric(8),
  exchange varchar(10),
  accountcenter varchar(20)
);

create table t_accounts (
  debit_account_no varchar(20),
  category_code varchar(20)
);

create table t_tag_table (
  security_code varchar(20),
  category_value varchar(20)
);

create table zonalmaster (
  acode varchar(10),
  aname varchar(60),
  cactive varchar(1),
  zonal_code varchar(10),
  zonal_name varchar(60)
);

create table regionmaster (
  rcode varchar(10),
  rname varchar(60),
  cactive varchar(1),
  region_code varchar(10),
  region_name varchar(60)
);

create table subregionmaster (
  region_code varchar(10),
  subregion_code varchar(10),
  subregion_name varchar(60)
);

create table branchdistmap (
  brnid varchar(10),
  branchcode varchar(10),
  branchname varchar(100),
  sapcode varchar(20),
  dummy_branchcode varchar(10),
  active varchar(1)
);

create table distributormaster (
  distcode varchar(10),
  distname varchar(100),
  active varchar(1)
);

create table awmexchange (
  exch_cd varchar(10),
  exch_name varchar(60),
  segment varchar(10),
  active varchar(1)
);

create table awmclient (
  party_code varchar(20),
  party_name varchar(100),
  branch_cd varchar(10),
  active_status varchar(1),
  accopendt date
);

create table awmbranch (
  branch_cd varchar(10),
  branch_name varchar(100),
  region_code varchar(10)
);

create table awmregioncode (
  region_code varchar(10),
  region_name varchar(60),
  zoneregcode varchar(10)
);

create table awmclientsegment (
  party_code varchar(20),
  segment varchar(10),
  active varchar(1),
  activedate date
);

create table client_others (
  party_code varchar(20),
  qty numeric(18,4)
);

create table multiclisubsmapping (
  mtparty_code varchar(20),
  qty numeric(18,4)
);

create table product_pool_groups (
  user_id varchar(20),
  brok_id varchar(20),
  product_id varchar(30),
  trade_codes varchar(20),
  cd_dt_tm_add timestamp
);

create table csrmtrade (
  productcode varchar(10),
  ctclid varchar(20),
  turnover numeric(18,4),
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno integer,
  tradedate date,
  clientcode varchar(20),
  branchcode varchar(10),
  branchho varchar(10),
  saudatype varchar(1),
  gtt varchar(10),
  markettype varchar(10),
  ordertype varchar(10),
  brokerage numeric(18,4),
  cancelled varchar(1),
  scripcode varchar(20),
  buysell char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  tradetype char(1),
  symbol varchar(20),
  underlying varchar(20),
  segmenttype varchar(10),
  expirydate date,
  strikeprice numeric(18,4),
  optiontype varchar(5)
);

create table closingrates (
  exchangecode varchar(10),
  scripcode varchar(20),
  ratedate date,
  closerate numeric(18,2),
  firmnumber varchar(10)
);

create table illiquidscrip (
  firmnumber varchar(10),
  financialyear integer,
  scripcode varchar(20),
  illiquidflag char(1),
  effectivedate date
);

create table clientcollateral (
  firmnumber varchar(10),
  clientcode varchar(20),
  collateralvalue numeric(18,2),
  valuedate date,
  scripcode varchar(20),
  exchange varchar(10)
);

create table gl_updownmacmapping (
  financialyear integer,
  jvmacname varchar(20),
  jvmaccode varchar(20),
  parentcode varchar(20)
);

create table dt_i_subbrokershare (
  firmnumber varchar(10),
  subbrokercode varchar(20),
  exchange varchar(10),
  sharepercent numeric(6,2),
  financialyear integer
);

create table clientobligation (
  firmnumber varchar(10),
  clientcode varchar(20),
  trandate date,
  payindate date,
  payoutdate date,
  drcr char(1),
  amount numeric(18,2)
);

create table tradebook (
  firmnumber varchar(10),
  financialyear integer,
  party_code varchar(20),
  exchange varchar(10),
  booktype varchar(10),
  segment varchar(5),
  settno integer,
  tradedate date,
  expirydate date,
  instrument varchar(10),
  scripcode varchar(20),
  tradeno varchar(20),
  orderno varchar(20),
  buyqty numeric(18,4),
  sellqty numeric(18,4),
  turnover numeric(18,4),
  premium numeric(18,4),
  brokerage numeric(18,4),
  branchcode varchar(10),
  branchho varchar(10),
  productcode integer,
  tradetype varchar(1),
  newclient varchar(1),
  cancelled varchar(1),
  deleted integer
);

create table netposition (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  exchange varchar(10),
  positiondate date,
  buyqty numeric(18,4),
  sellqty numeric(18,4),
  buyvalue numeric(18,2),
  sellvalue numeric(18,2),
  closerate numeric(18,4),
  csrmtrade numeric(10)
);

create table futuredrcr (
  firmnumber numeric(4),
  clientcode varchar(20),
  duedate date,
  lastdate date,
  drcr char(1),
  amount numeric(18,2),
  dr_cr_set_flag char(1),
  dr_cr_col_flag char(1),
  zonecode varchar(10),
  regioncode varchar(10),
  branchcode varchar(10),
  exchange varchar(10),
  firmcategory varchar(10)
);

create table fotrades (
  branchcode varchar(10),
  productcode varchar(10),
  instrumenttype varchar(10),
  instrument varchar(10),
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  buysell char(1),
  quantity numeric(18,4),
  marketrate numeric(18,4),
  strikeprice numeric(18,4),
  optiontype varchar(2),
  scripcode varchar(20),
  expirydate date,
  brokerage numeric(18,4),
  deliverybrokerage numeric(18,4),
  tradingbrokerage numeric(18,4),
  bfflag numeric(1)
);

create table refundadjust (
  branchcode varchar(10),
  productcode varchar(10),
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  transactiondate date,
  clientcode varchar(20),
  refundamount numeric(18,4)
);

create table tdclient (
  firmnumber varchar(10),
  financialyear varchar(8),
  clientcode varchar(20),
  bankpaymentdate timestamp,
  paymentdate timestamp
);

create table acccodes (
  firmcode varchar(10),
  finyear integer,
  seqnumber numeric(12),
  vouchercode varchar(20),
  vouchdetailno numeric(6),
  exchange varchar(100),
  booktype varchar(100),
  family varchar(20),
  subfamily varchar(20),
  dealer varchar(20),
  curdealer varchar(20),
  branchteamleader varchar(20),
  branchintroducer varchar(20),
  relation varchar(20),
  branchho varchar(20),
  branchhoc varchar(20),
  authoriseddate date,
  forexchange varchar(10),
  scriptname varchar(100),
  contractsize numeric(18,4),
  optiontype varchar(10),
  patype varchar(10),
  instrument varchar(20),
  assetcode varchar(20),
  strategy varchar(20),
  entrydescript varchar(100),
  expdate date,
  constitution varchar(50),
  noofcontracts numeric(18,4),
  bookvalue_cur numeric(18,4),
  close_rate numeric(18,4),
  diffvalue_cur numeric(18,4),
  pmfpmdiff_cur numeric(18,4),
  mtmvaluefor numeric(18,4),
  totalbrokerage numeric(18,4),
  narration varchar(200),
  remarks varchar(200),
  orderstatus varchar(100),
  audited integer,
  balanceqty numeric(18,4)
);

create table vouchdetail (
  vouchercode varchar(20),
  vouchdetailno numeric(6),
  voucherdate date,
  deliverydate varchar(11),
  valuedate date,
  hddcbranchcode varchar(20),
  hddcbuysell varchar(10),
  qty numeric(18,4),
  brokerage1 numeric(18,4),
  narration varchar(200),
  orderstatus varchar(100)
);

create table clientbrokerage (
  firmnumber varchar(10),
  financialyear integer,
  exchange varchar(10),
  clientcode varchar(20),
  billdate date,
  brokerage numeric(18,4),
  servicetax numeric(18,4),
  stampduty numeric(18,4),
  jvposted char(1)
);

create table autojvsetup (
  firmnumber varchar(10),
  yearcode varchar(8),
  exchange varchar(10),
  brokerageaccount varchar(20),
  brokeragename varchar(100),
  taxaccount varchar(20),
  taxname varchar(100),
  stampaccount varchar(20),
  stampname varchar(100),
  active char(1)
);

create table dt_i_mdtan (
  firmnumber varchar(10),
  clientcode varchar(20),
  bk_nsecode varchar(10),
  segment varchar(10),
  settlement_no numeric(10),
  trade_date date,
  post_dt date,
  settlement_date date,
  delvry_dt date,
  brokerage numeric(18,4),
  deliverybrokerage numeric(18,4),
  tradingbrokerage numeric(18,4),
  othercharges numeric(18,4),
  cancelled char(1)
);

create table dt_i_subbroker (
  firmnumber varchar(10),
  finyear numeric(8),
  subbrokercode varchar(20),
  subbrokername varchar(100),
  pannumber varchar(10),
  active char(1),
  fromyear numeric(4),
  toyear numeric(4),
  zonecode varchar(10),
  regioncode varchar(10),
  branchcode varchar(10)
);

create table levelclient (
  firmnumber varchar(10),
  financialyear integer,
  clientcode varchar(20),
  clientname varchar(100),
  branchid varchar(10),
  subbrokercode varchar(20)
);

create table levelsubbroker (
  firmnumber varchar(10),
  financialyear integer,
  branchid varchar(10),
  subbrokercode varchar(20),
  subbrokername varchar(100),
  parentcode varchar(20),
  sharepercent numeric(6,2)
);

create table levelbrokerage (
  firmnumber varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settlementno integer,
  tradedate date,
  clientcode varchar(20),
  branchid varchar(10),
  instrumenttype varchar(10),
  deliverybrokerage numeric(18,4),
  tradingbrokerage numeric(18,4)
);

create table excise_brim (
  firmnumber varchar(10),
  exchange_cd varchar(10),
  client_cd varchar(20),
  trade_date date,
  tradetype char(1),
  deliverybrokerage numeric(18,4),
  tradingbrokerage numeric(18,4),
  turnovercharges numeric(18,4),
  deliveryservicetax numeric(18,4),
  tradingservicetax numeric(18,4),
  turnoverservicetax numeric(18,4),
  servicetaxflag char(1),
  cancelflag char(1)
);

create table excise_brfo (
  firmnumber varchar(10),
  exchange_cd varchar(10),
  client_cd varchar(20),
  trade_date date,
  brokerage numeric(18,4),
  servicetax numeric(18,4),
  educess numeric(18,4)
);

create table client_mst (
  firmnumber varchar(10),
  client_cd varchar(20),
  branch_cd varchar(10),
  taxexempt char(1),
  spare_b varchar(20),
  spare_e varchar(20),
  dealer_cd varchar(20),
  spare_3 varchar(20),
  remisier_cd varchar(20),
  spare_a varchar(20),
  sales_resp_cd varchar(20),
  spare_h varchar(20)
);

create table excise_taxrate (
  firmnumber varchar(10),
  financialyear integer,
  taxtype varchar(10),
  exchange_cd varchar(10),
  effectivedate date,
  servicetaxrate numeric(8,4)
);

create table contract_mst (
  firmnumber varchar(10),
  contract_no varchar(20),
  contract_date date,
  branch_cd varchar(10),
  client_cd varchar(20)
);

create table contract_dtl (
  contract_no varchar(20),
  exchange_cd varchar(10),
  segment varchar(10),
  brokerage numeric(18,4),
  turnovercharges numeric(18,4),
  servicetax numeric(18,4),
  educess numeric(18,4)
);

create table vw_contract_bill (
  firmnumber varchar(10),
  bill_no varchar(20),
  bill_date date,
  billtype char(1),
  branch_cd varchar(10),
  client_cd varchar(20),
  exchange_cd varchar(10),
  segment varchar(10),
  brokerage numeric(18,4),
  turnovercharges numeric(18,4),
  servicetax numeric(18,4),
  educess numeric(18,4),
  hecess numeric(18,4),
  cancelflag char(1)
);

create table vw_rd_bill (
  firmnumber varchar(10),
  financialyear integer,
  bill_no varchar(20),
  bill_date date,
  billtype char(1),
  branch_cd varchar(10),
  client_cd varchar(20),
  exchange_cd varchar(10),
  segment varchar(10),
  brokerage numeric(18,4),
  turnovercharges numeric(18,4),
  refundamount numeric(18,4),
  servicetax numeric(18,4),
  educess numeric(18,4),
  hecess numeric(18,4),
  cancelflag char(1)
);

create table contractmemo (
  firmnumber varchar(10),
  docno varchar(20),
  doctype varchar(10),
  vdt date,
  transactiondate date,
  party_code varchar(20),
  excode varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settno integer,
  branchcode varchar(10),
  sales_turnover numeric(18,4),
  servicetax numeric(18,4),
  turnovertax numeric(18,4),
  stt numeric(18,4),
  amt numeric(18,4),
  deleted integer,
  back varchar(5),
  subbroker varchar(20),
  broker varchar(20),
  sharesubbrok varchar(20),
  st1samt numeric(18,4),
  st1amt numeric(18,4),
  st2amtsb numeric(18,4),
  st1amtsb numeric(18,4),
  sbcess numeric(18,4),
  sbcesssb numeric(18,4),
  ipftamt numeric(18,4),
  ipftamtsb numeric(18,4),
  cdamt numeric(18,4),
  cdamtsb numeric(18,4),
  mcsamt numeric(18,4),
  tpamt numeric(18,4),
  epamt numeric(18,4),
  ocamt numeric(18,4),
  swach numeric(18,4),
  swachh numeric(18,4),
  krishna numeric(18,4),
  pc numeric(18,4),
  iir numeric(18,4),
  productcode integer,
  clientcode varchar(20),
  refundamount numeric(18,4)
);

create table contractmemo_prevyear (
  firmnumber varchar(10),
  productcode integer,
  docno varchar(20),
  doctype varchar(10),
  vdt date,
  transactiondate date,
  party_code varchar(20),
  excode varchar(10),
  exchange varchar(10),
  booktype varchar(10),
  settno integer,
  branchcode varchar(10),
  sales_turnover numeric(18,4),
  servicetax numeric(18,4),
  turnovertax numeric(18,4),
  stt numeric(18,4),
  amt numeric(18,4),
  deleted integer,
  back varchar(5),
  subbroker varchar(20),
  broker varchar(20),
  sharesubbrok varchar(20),
  st1samt numeric(18,4),
  st1amt numeric(18,4),
  st2amtsb numeric(18,4),
  st1amtsb numeric(18,4),
  sbcess numeric(18,4),
  sbcesssb numeric(18,4),
  ipftamt numeric(18,4),
  ipftamtsb numeric(18,4),
  cdamt numeric(18,4),
  cdamtsb numeric(18,4),
  mcsamt numeric(18,4),
  tpamt numeric(18,4),
  epamt numeric(18,4),
  ocamt numeric(18,4),
  swach numeric(18,4),
  swachh numeric(18,4),
  krishna numeric(18,4),
  pc numeric(18,4),
  iir numeric(18,4),
  clientcode varchar(20),
  refundamount numeric(18,4)
);

create table contractexcdetail (
  docno varchar(20),
  doctype varchar(10),
  product integer,
  party_code varchar(20)
);

create table contractexcdetail_prevyear (like contractexcdetail);

create table telraria.endorse_brokreport (
  endorsementnumber varchar(20),
  doctype varchar(10),
  refund integer,
  brokcode varchar(20)
);

create table telraria.prodendorse_brokreport (
  endorsementnumber varchar(20),
  doctype varchar(10),
  refund integer,
  brokcode varchar(20)
);

create table telraria.prodendorse_brokreport_prevyear (like telraria.prodendorse_brokreport);

create table products (
  productcode integer,
  productdescription varchar(100),
  frontofficetag varchar(10),
  frontoffice_billinghead varchar(50),
  dispitem varchar(50)
);

create table clients_sebidetail (
  party_code varchar(20),
  sebiregndate date,
  regclosedton date
);

create table zone (
  zonecode varchar(10),
  zonedesc varchar(100)
);

create table brokprodmapping (
  productcode integer,
  partycode varchar(20),
  clienttype varchar(2)
);

create table exdocdate (
  docno varchar(20),
  sbaceumn_tag varchar(1)
);

create table vw_brokeragetransaction (
  firmnumber numeric(10),
  exchange varchar(10),
  setttype varchar(10),
  booktype varchar(10),
  settno integer,
  branch varchar(10),
  brokercode varchar(20),
  family_head_code varchar(20),
  subhead_code varchar(20),
  dealer_code varchar(20),
  cur_dealer_code varchar(20),
  tl_code varchar(20),
  introducer_code varchar(20),
  saudatype varchar(10),
  deal_brok numeric(18,4),
  aggr_deal_brok numeric(18,4),
  tradingdate date,
  mapled_status varchar(1),
  script_name varchar(50),
  scriptdesc varchar(100)
);

create table vw_exchange_wise_summary_m (
  settno integer,
  settype varchar(10),
  dealdate date
);

create table vw_exchange_wise_summary (
  settno integer,
  settype varchar(10),
  dealdate date
);

create table vw_exchange_wise_summary_ms (
  settno integer,
  settype varchar(10),
  script_name varchar(50),
  scriptdesc varchar(100),
  tradedate date
);

create table vw_exchange_wise_summary_y (
  settno integer,
  settype varchar(10),
  script_name varchar(50),
  scriptdesc varchar(100),
  tradedate date
);

create table chargesdetail (
  firmnumber varchar(10),
  branchcode numeric(10),
  subbranchho varchar(10),
  exchangecode varchar(10),
  booktype varchar(10),
  settlementnumber integer,
  segment varchar(10),
  clearingyear integer,
  clearingmonth integer,
  transactiondate date,
  chargecode varchar(10),
  chargeamount numeric(18,4),
  cancelled varchar(1)
);

create table tradecalendar (
  tradedate date,
  calexchange varchar(10)
);

create table clientreg (
  clientcode varchar(20),
  firmnumber varchar(10),
  introducer varchar(20),
  ldb_yesno varchar(1)
);

create table fotradingdays (
  tradedate date,
  holiday varchar(1)
);

create table extralevy (
  firmnumber varchar(10),
  financialyear integer,
  exchange varchar(10),
  booktype varchar(10),
  settlementno integer,
  party_code varchar(20),
  party_name varchar(100),
  branchcode varchar(10),
  productcode integer,
  levydate date,
  cancelled varchar(1),
  levytotal numeric(18,4),
  turnover numeric(18,4),
  brokerage numeric(18,4),
  servicetax numeric(18,4),
  stt numeric(18,4),
  stampduty numeric(18,4),
  transcharges numeric(18,4),
  sebifee numeric(18,4),
  clearingcharges numeric(18,4),
  ipftcharges numeric(18,4),
  cgst numeric(18,4),
  sgst numeric(18,4),
  igst numeric(18,4),
  utgst numeric(18,4),
  kkcess numeric(18,4),
  sbcess numeric(18,4),
  netamount numeric(18,4),
  lv01 numeric(18,4),
  lv02 numeric(18,4),
  lv03 numeric(18,4),
  lv04 numeric(18,4),
  lv05 numeric(18,4),
  lv06 numeric(18,4),
  lv07 numeric(18,4),
  lv08 numeric(18,4),
  lv09 numeric(18,4),
  lv10 numeric(18,4),
  lv11 numeric(18,4),
  lv12 numeric(18,4),
  lv13 numeric(18,4),
  lv14 numeric(18,4),
  lv15 numeric(18,4),
  lv16 numeric(18,4),
  lv17 numeric(18,4),
  lv18 numeric(18,4),
  lv19 numeric(18,4),
  lv20 numeric(18,4),
  lv21 numeric(18,4),
  lv22 numeric(18,4),
  lv23 numeric(18,4),
  lv24 numeric(18,4),
  lv25 numeric(18,4),
  lv26 numeric(18,4),
  lv27 numeric(18,4),
  lv28 numeric(18,4),
  lv29 numeric(18,4),
  lv30 numeric(18,4),
  lv31 numeric(18,4),
  lv32 numeric(18,4),
  lv33 numeric(18,4),
  lv34 numeric(18,4),
  lv35 numeric(18,4),
  lv36 numeric(18,4),
  lv37 numeric(18,4),
  lv38 numeric(18,4),
  lv39 numeric(18,4),
  lv40 numeric(18,4),
  lv41 numeric(18,4),
  lv42 numeric(18,4),
  lv43 numeric(18,4),
  lv44 numeric(18,4),
  lv45 numeric(18,4),
  lv46 numeric(18,4),
  lv47 numeric(18,4),
  lv48 numeric(18,4),
  lv49 numeric(18,4),
  lv50 numeric(18,4),
  lv51 numeric(18,4),
  lv52 numeric(18,4),
  lv53 numeric(18,4),
  lv54 numeric(18,4),
  lv55 numeric(18,4),
  lv56 numeric(18,4),
  lv57 numeric(18,4),
  lv58 numeric(18,4),
  cs01 numeric(18,4),
  cs02 numeric(18,4),
  cs03 numeric(18,4),
  cs04 numeric(18,4),
  lv59 numeric(18,4),
  lv60 numeric(18,4),
  lv61 numeric(18,4),
  lv62 numeric(18,4),
  lv63 numeric(18,4),
  lv64 numeric(18,4),
  lv65 numeric(18,4),
  lv66 numeric(18,4),
  lv67 numeric(18,4)
);

create table levyadjust (
  firmnumber varchar(10),
  lv01 numeric(18,4),
  lv02 numeric(18,4),
  lv03 numeric(18,4),
  lv04 numeric(18,4),
  lv05 numeric(18,4),
  lv06 numeric(18,4),
  lv07 numeric(18,4),
  lv08 numeric(18,4),
  lv09 numeric(18,4),
  lv10 numeric(18,4),
  lv11 numeric(18,4),
  lv12 numeric(18,4),
  lv13 numeric(18,4),
  lv14 numeric(18,4),
  lv15 numeric(18,4),
  lv16 numeric(18,4),
  lv17 numeric(18,4),
  lv18 numeric(18,4),
  lv19 numeric(18,4),
  lv20 numeric(18,4),
  lv21 numeric(18,4),
  lv22 numeric(18,4),
  lv23 numeric(18,4),
  lv24 numeric(18,4),
  lv25 numeric(18,4),
  lv26 numeric(18,4),
  lv27 numeric(18,4),
  lv28 numeric(18,4),
  lv29 numeric(18,4),
  lv30 numeric(18,4),
  lv31 numeric(18,4),
  lv32 numeric(18,4),
  lv33 numeric(18,4),
  lv34 numeric(18,4),
  lv35 numeric(18,4),
  lv36 numeric(18,4),
  lv37 numeric(18,4),
  lv38 numeric(18,4),
  lv39 numeric(18,4),
  lv40 numeric(18,4),
  lv41 numeric(18,4),
  lv42 numeric(18,4),
  lv43 numeric(18,4),
  lv44 numeric(18,4),
  lv45 numeric(18,4),
  lv46 numeric(18,4),
  lv47 numeric(18,4),
  lv48 numeric(18,4),
  lv49 numeric(18,4),
  lv50 numeric(18,4),
  lv51 numeric(18,4),
  lv52 numeric(18,4),
  lv53 numeric(18,4),
  lv54 numeric(18,4),
  lv55 numeric(18,4),
  lv56 numeric(18,4),
  lv57 numeric(18,4),
  lv58 numeric(18,4),
  cs01 numeric(18,4),
  cs02 numeric(18,4),
  cs03 numeric(18,4),
  cs04 numeric(18,4),
  lv59 numeric(18,4),
  lv60 numeric(18,4),
  lv61 numeric(18,4),
  lv62 numeric(18,4),
  lv63 numeric(18,4),
  lv64 numeric(18,4),
  lv65 numeric(18,4),
  lv66 numeric(18,4),
  lv67 numeric(18,4)
);

create table brokslab (
  firmnumber varchar(10),
  party_code varchar(20),
  segment varchar(5),
  slabtype varchar(1),
  slabcode varchar(10),
  rate numeric(9,4),
  minimum numeric(18,4),
  effdate date,
  todate date,
  finyear varchar(8),
  effyear integer
);

create table levyaccount (
  exchange varchar(10),
  accode varchar(20),
  accname varchar(100)
);

create table clientmaster (
  firmnumber varchar(10),
  financialyear numeric(4),
  clientcode varchar(20),
  clientname varchar(100),
  activationdate date,
  phoneencrypted integer,
  phone1 varchar(20),
  phone2 varchar(20),
  phone3 varchar(20),
  phone4 varchar(20),
  branchid varchar(10),
  branchho numeric(10)
);

create table barinvntry (
  firmnumber_str varchar(10),
  keyfield_str varchar(40),
  parent_str varchar(40),
  sellind_num numeric(16,4),
  ship_ind varchar(1),
  delivery_rate numeric(16,4),
  timestamp_chr varchar(14),
  lupdate_dat timestamp
);

create table tranposplus.view_location_firm (
  fcfirmnumber numeric(4),
  fcname varchar(60)
);

create table tranposplus.view_contract (
  fcfirmnumber numeric(4),
  fcfirmcode varchar(10),
  fcbranchcode varchar(10),
  fcmainclient varchar(10),
  fcfilenumber varchar(20),
  fdcontractdate date,
  fccontractno varchar(20),
  fcshare varchar(20),
  fcexchcode varchar(10),
  fnquantity numeric(18,4),
  fnquantityorg numeric(18,4),
  fncliquantity numeric(18,4),
  fncoverdquantity numeric(18,4),
  fdevaldate date,
  fnrateperunit numeric(18,4),
  frpremium numeric(18,4),
  fddeliverydate date,
  fccontract_source__c varchar(20),
  fcrus_leg_lock char(1)
);

create table tranposplus.firm_location (
  firm_id varchar(10),
  fcbranchcode varchar(10),
  fnquantity numeric(18,4),
  fncompanycode varchar(10),
  fnbranchho varchar(10),
  fnfamily varchar(10),
  fnsubfamily varchar(10),
  fndealer varchar(10),
  fntransfertype__c varchar(10),
  fncrossdealer varchar(10),
  fnteamleader varchar(10),
  fnintroducer varchar(10),
  issue_dlr varchar(10)
);

create table tranposplus.view_client (
  fcclientcode varchar(20),
  fcclientname varchar(60),
  fcfilenumber varchar(20),
  fccpid varchar(20),
  fcsettforfocli char(1),
  fcbuylock__c char(1),
  cshyryes__c char(1),
  margen_sell_only char(1)
);

create table tranposplus.view_client_location_contract (
  fcfirmnumber numeric(4),
  fcbranchcode varchar(10),
  fccollateraltype varchar(10),
  fddatefrom date,
  fddateto date
);

create table tranposplus.view_family (
  fncode varchar(20),
  fcname varchar(60),
  fcprettyclientcode varchar(20)
);

create table tranposplus.view_lov (
  fncode varchar(10),
  fcsettlementtype__c varchar(20)
);

create table tranposplus.view_security (
  fcfirmnumber numeric(4),
  fnyear numeric(8),
  fcinstrcode varchar(20),
  fcclasscode char(1),
  fc_instrument_type__c varchar(10),
  fcupdownpercent numeric(10,4),
  fncircuitlower numeric(18,4),
  fncircuitlower__c numeric(18,4),
  fccircuitlower__c numeric(18,4),
  fncircuitupper__c numeric(18,4),
  fccircuitupper__c numeric(18,4),
  fcindexvalue numeric(18,4),
  fdexpirydate__c date,
  fddlvyexpirymth__c date,
  fdbcdate date,
  fccircuitratiolower numeric(10,4),
  fccircuitratioupper numeric(10,4)
);

create table tranposplus.client_location_contract__c (
  fcfirmnumber numeric(4),
  fcbranchcode varchar(10),
  fccollateraltype varchar(10)
);

create table tranposplus.instrument_type__c (
  fcfirmnumber numeric(4),
  fc_instrument_type__c varchar(10)
);

create table tranposplus.view_client_location_limits (
  fcclientcode varchar(20),
  fcmain_or_sub char(1),
  fc_yes_no__c char(1)
);

create table lov (
  fclovname varchar(30),
  fncode varchar(10),
  fnfirmnumber numeric(4),
  fnyear numeric(8),
  instrument_type varchar(10)
);

create table suspense (
  fcinstrcode varchar(20),
  fdfrom date,
  fdto date
);

create table commpsdata (
  dtdate date,
  centerid varchar(10),
  partycode varchar(20),
  branchcode varchar(10),
  booktypecode varchar(10),
  contractcode varchar(30),
  exerciseprice numeric(18,4),
  opttype varchar(2),
  symbol varchar(20),
  netbalance numeric(18,4),
  settlementlots numeric(18,4),
  exercised numeric(18,4),
  expired numeric(18,4),
  assigned numeric(18,4),
  carryforward numeric(18,4),
  closingvalue numeric(18,4),
  closingrate numeric(18,4),
  systemvalue numeric(18,4),
  developmentvalue numeric(18,4),
  netpremium numeric(18,4),
  openingvalue numeric(18,4),
  openingrate numeric(18,4),
  adjustfactor numeric(18,6),
  systranno numeric(10)
);

create table billdetails (
  firmnumber varchar(10),
  financialyear numeric(8),
  exchange varchar(10),
  booktype varchar(10),
  settlementno numeric(10),
  clientcode varchar(20),
  billno numeric(10),
  billdate date,
  billtype varchar(10),
  scripcode varchar(20),
  buysell char(1),
  quantity numeric(18,4),
  amount numeric(18,2),
  brokerage numeric(18,2)
);

create table partycoverage (
  firmnumber varchar(10),
  clientcode varchar(20),
  coveragebranchcode varchar(10),
  newbranchcode varchar(10),
  dealerbranchcode varchar(10),
  currentdealerbranchcode varchar(10),
  crossdealerbranchcode varchar(10),
  teamleaderbranchcode varchar(10),
  introducerbranchcode varchar(10)
);

create table clientlocation (
  firmnumber varchar(10),
  clientcode varchar(20),
  cstolocationcode varchar(10)
);

create table gttaxable_exposure_bm (
  scripcode varchar(20),
  expirydate date,
  csrmtrade numeric(10),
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

create table ets_client (
  firmnumber varchar(10),
  date1 date,
  particularscode varchar(20),
  vouchnumber varchar(20),
  remarks varchar(100),
  quantity numeric(18,3),
  reserved7 numeric(18,3),
  statuscode varchar(5),
  cliacccode varchar(20),
  name varchar(100),
  agent varchar(10),
  dealercode varchar(10),
  groupcode_sett varchar(10),
  userid varchar(10),
  donors varchar(20),
  client2 varchar(20),
  client3 varchar(20),
  hofamilymembercode varchar(20),
  hosubfamilycode varchar(20),
  hodealercode varchar(20),
  hocurrentdealer varchar(20),
  hoteamleader varchar(20),
  hointroducer varchar(20),
  horelationshipmanager varchar(20)
);

create table identifier (
  firmnumber varchar(10),
  identifiercode varchar(10),
  name varchar(100),
  codetype varchar(5)
);

create table dealer (
  firmnumber varchar(10),
  dealercode varchar(10),
  name varchar(100)
);

create table saudsecityterri (
  firmnumber varchar(10),
  saudsecityterricode varchar(10),
  saudsecityterriname varchar(100)
);

create table poatransaction (
  firmnumber varchar(10),
  poatransactioncode varchar(20),
  dispname varchar(100),
  deletestatus varchar(1),
  yearperiodcode numeric(4)
);

create table countrymaster (
  firmnumber varchar(10),
  countrycode varchar(10),
  countryname varchar(100),
  deletestatus varchar(1)
);

create table transactiondata (
  firmnumber varchar(10),
  transactiontype numeric(3),
  internaltransfertype numeric(3),
  buysell numeric(2),
  tradedate date,
  transactionnumber varchar(20),
  scripcode varchar(20),
  accounttype varchar(20),
  clientname varchar(100),
  marketrate numeric(18,4),
  tradequantity numeric(18,3),
  brokeragerate numeric(18,4),
  relationshipfeesmodeofpayment varchar(5),
  settleddate date,
  settlednumber varchar(20),
  taxationclientcode varchar(20),
  depositoryid varchar(20),
  dpid varchar(20),
  clientid varchar(20),
  introducerid varchar(20),
  settlementnumber varchar(20),
  exchangecode varchar(10),
  segment varchar(10),
  depository varchar(10),
  dpinternalcode varchar(20),
  branchcode varchar(10),
  nsdldate date,
  cdsldate date
);

create table securitymaster (
  firmnumber varchar(10),
  exchangecode varchar(10),
  scripcode varchar(20),
  securityname varchar(100)
);

create table introducermaster (
  firmnumber varchar(10),
  introducercode varchar(20),
  introducername varchar(100),
  emailid varchar(100)
);

create table accounttypemaster (
  firmnumber varchar(10),
  accounttype varchar(20),
  accounttypename varchar(100)
);

create table ldmaster (
  firmnumber varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode numeric(5),
  subbranchcode numeric(5),
  ciacode varchar(20),
  regioncode varchar(10),
  zonecode varchar(10),
  familyid varchar(20),
  subfamilyid varchar(20),
  dealercode varchar(20),
  taxationdealercode varchar(20),
  teamleader varchar(20),
  introducer varchar(20),
  relationshipmanager varchar(20)
);

create table transpayinpayout (
  firmnumber varchar(10),
  transactionnumber varchar(20),
  transactiontype numeric(3),
  nsdldate date,
  payindate date,
  bankcode numeric(5)
);

create table transactionpayout (
  firmnumber varchar(10),
  transactionnumber varchar(20),
  transactiontype numeric(3),
  amountpayfrom varchar(20)
);

create table accountpayout (
  firmnumber varchar(10),
  internalaccountnumber varchar(20),
  clientcode varchar(20),
  subclientcode varchar(20)
);

create table transreceipts (
  firmnumber varchar(10),
  receipttype numeric(3),
  receiptdate date,
  receiptnumber varchar(20),
  clientcode varchar(20),
  clientname varchar(100),
  posinstruction varchar(1),
  relationshipfeesmodeofpayment varchar(5),
  introducercode varchar(20),
  vdate date,
  bankcode numeric(5),
  chequenumber varchar(20),
  customerbankaccountnumber varchar(30),
  instrumentnumber varchar(20),
  branchcode varchar(10),
  vaccountcode varchar(20),
  billaccountcode varchar(20),
  customeraccountnumber varchar(20)
);

create table afacmst (
  firmnumber varchar(10),
  acno varchar(20),
  dpid varchar(20),
  branchcode varchar(10),
  regioncode varchar(10),
  zonecode varchar(10),
  marketerid varchar(10),
  trantype numeric(3),
  familyid varchar(20),
  subfamilyid varchar(20),
  dealercode varchar(20),
  curdealer varchar(20),
  teamleaderno varchar(20),
  dealerid varchar(20),
  accmanager varchar(20)
);

create table isinmst (
  isin varchar(12),
  isinname varchar(100),
  bsecode varchar(10)
);

create table anxproducttype (
  colvalue varchar(10),
  entityname varchar(100)
);

create table dptran (
  firmnumber varchar(10),
  acno varchar(20),
  isin varchar(12),
  dpid varchar(20),
  quantity numeric(18),
  trantype numeric(3),
  systemdate varchar(20),
  slipdate date
);

create table branchmst (
  branchcode varchar(10),
  branchname varchar(100)
);

create table regionmst (
  regioncode varchar(10),
  regionname varchar(100)
);

create table zonemst (
  zonecode varchar(10),
  zonename varchar(100)
);

create table smstran (
  prikey varchar(20),
  shname varchar(100),
  displ_accsync varchar(1),
  systemdate varchar(20),
  active varchar(1),
  seqno numeric(5),
  gcomment varchar(200),
  topic_id numeric(3)
);

create table anxmktgroup (
  marketerid varchar(10),
  groupname varchar(100)
);

create table anxmktstruct (
  marketerid varchar(10),
  structname varchar(100)
);

create table anxrelationdetails (
  marketerid varchar(10),
  relationname varchar(100)
);

create table aspuser (
  marketerid varchar(10),
  username varchar(100)
);

create table fmsmsdetails (
  firmnumber varchar(10),
  acno varchar(20),
  seqno numeric(5),
  trandate date
);

create table udiacses (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  trandate char(8),
  quantity numeric(18),
  cancelflag char(1)
);

create table branchwise (
  firmnumber varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  active char(1),
  closuredate char(8),
  familycode varchar(20),
  subfamilycode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  teamleadercode varchar(20),
  introducer varchar(20),
  relationshipmgr varchar(20)
);

create table dpmovement (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  trandate char(8),
  quantity numeric(18),
  status char(1)
);

create table dpholding (
  firmnumber varchar(10),
  clientcode varchar(20),
  scripcode varchar(20),
  holdingdate char(8),
  quantity numeric(18),
  status char(1)
);

create table beneficiarymst (
  firmnumber varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  active char(1)
);

create table scripmst (
  exchangecode varchar(10),
  scripcode varchar(20),
  scripname varchar(100),
  active char(1),
  isin varchar(12),
  lastvaluationrate numeric(18,4),
  haircut numeric(9,4)
);

create table dptransactions (
  firmnumber varchar(10),
  finyear numeric(4),
  clientcode varchar(20),
  scripcode varchar(20),
  trandate date,
  drcr char(1),
  quantity numeric(18),
  rate numeric(18,2),
  slipnumber varchar(20),
  status char(1)
);

create table dpmch (
  mch_firmnumber varchar(10),
  mch_clientcode varchar(20),
  mch_clientname varchar(100),
  mch_isin varchar(12),
  mch_branch varchar(10),
  mch_region varchar(10),
  mch_zone varchar(10),
  mch_trx_date date,
  mch_dpid varchar(20),
  mch_quantity numeric(18),
  mch_exchange varchar(10),
  mch_booktype varchar(10),
  mch_settlementno numeric(10),
  clientcode varchar(20)
);

create table isindetail (
  isd_firmnumber varchar(10),
  isd_isin varchar(12),
  isd_icode varchar(20),
  isd_name varchar(100)
);

create table dptrx (
  firmnumber varchar(10),
  finyear numeric(4),
  clientcode varchar(20),
  isin varchar(12),
  dpid varchar(20),
  trxdate char(8),
  drcr char(1),
  quantity numeric(18),
  rate numeric(18,2),
  slipnumber varchar(20),
  status char(1)
);

create table dpbeneficiary (
  firmnumber varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  regioncode varchar(10),
  zonecode varchar(10)
);

create table dprates (
  firmnumber varchar(10),
  isin varchar(12),
  ratedate date,
  closerate numeric(18,2)
);

create table demstock (
  firmnumber varchar(10),
  finyear numeric(4),
  clientcode varchar(20),
  clientname varchar(100),
  isin varchar(12),
  isinname varchar(100),
  source varchar(5),
  status char(1),
  pledgetype char(1),
  lockinupto date,
  asondate date,
  quantity numeric(18),
  branchcode varchar(10),
  cancelled char(1)
);

create table demrate (
  isin varchar(12),
  ratedate date,
  closerate numeric(18,2)
);

create table dpinstruction (
  firmnumber varchar(10),
  finyear numeric(4),
  clientcode varchar(20),
  clientname varchar(100),
  isin varchar(12),
  isinname varchar(100),
  instructiontype char(1),
  asondate date,
  quantity numeric(18),
  executed char(1),
  status char(1),
  branchcode varchar(10)
);

create table poolstock (
  firmnumber varchar(10),
  finyear numeric(4),
  accountcode varchar(20),
  accountname varchar(100),
  isin varchar(12),
  isinname varchar(100),
  category varchar(5),
  pledgetype char(1),
  asondate date,
  quantity numeric(18),
  blocked char(1)
);

create table poolaccount (
  firmnumber varchar(10),
  accountcode varchar(20),
  accounttype varchar(5),
  active char(1)
);

create table pooltran (
  firmnumber varchar(10),
  trandate date,
  settlementno varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  scripname varchar(100),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  quantity numeric(18),
  rate numeric(18,2),
  drcr char(1),
  status char(1)
);

create table dppooltran (
  firmnumber varchar(10),
  finyear varchar(8),
  yearcode numeric(4),
  trandate date,
  settlementno varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  clientcode varchar(20),
  quantity numeric(18),
  rate numeric(18,2),
  drcr char(1),
  status char(1)
);

create table poolopening (
  firmnumber varchar(10),
  scripcode varchar(20),
  isin varchar(12),
  scripname varchar(100),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  settlementno varchar(20),
  asondate date,
  quantity numeric(18),
  status char(1),
  category varchar(5),
  blocked char(1)
);

create table poolscrip (
  firmnumber varchar(10),
  scripcode varchar(20),
  scripname varchar(100),
  active char(1)
);

create table poolclient (
  firmnumber varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  active char(1),
  familycode varchar(20),
  subfamilycode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  teamleadercode varchar(20),
  introducer varchar(20),
  relationshipmgr varchar(20)
);

create table dtrbook (
  firmnumber varchar(10),
  finyear numeric(4),
  trandate date,
  holdingdate date,
  settlementno varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  scripname varchar(100),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  quantity numeric(18),
  rate numeric(18,2),
  drcr char(1),
  status char(1),
  source varchar(10),
  cancelled char(1),
  dpaccount varchar(20)
);

create table dtrdp (
  firmnumber varchar(10),
  finyear numeric(4),
  trandate date,
  settlementno varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  clientcode varchar(20),
  quantity numeric(18),
  rate numeric(18,2),
  drcr char(1),
  status char(1),
  source varchar(10),
  cancelled char(1),
  dpid varchar(20)
);

create table demopening (
  firmnumber varchar(10),
  scripcode varchar(20),
  isin varchar(12),
  scripname varchar(100),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  settlementno varchar(20),
  asondate date,
  quantity numeric(18),
  status char(1),
  category varchar(10),
  blocked char(1)
);

create table dtrclient (
  firmcode varchar(10),
  clientcode varchar(20),
  clientname varchar(100),
  branchcode varchar(10),
  active char(1),
  familycode varchar(20),
  subfamilycode varchar(20),
  dealercode varchar(20),
  curdealercode varchar(20),
  teamleadercode varchar(20),
  introducer varchar(20),
  relationshipmgr varchar(20)
);

create table dtrscrip (
  firmcode varchar(10),
  scode varchar(20),
  sname varchar(100),
  active char(1)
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

create table fospanmargin (
  firmnumber varchar(10),
  exchange varchar(10),
  segment varchar(10),
  margindate date,
  clientcode varchar(20),
  spanmargin numeric(18,2),
  exposuremargin numeric(18,2)
);

create table spanmarginlevied (
  firmnumber varchar(10),
  exchange varchar(10),
  clientcode varchar(20),
  transactiondate date,
  setnumber numeric(10),
  spanmargin numeric(18,2),
  exposuremargin numeric(18,2),
  benmargin numeric(18,2),
  totalmargin numeric(18,2),
  exposuretotal numeric(18,2)
);

create table exchangemargin (
  firmnumber varchar(10),
  exchange varchar(10),
  clientcode varchar(20),
  transactiondate date,
  marginamount numeric(18,2),
  collateralmargin numeric(18,2),
  benmargin numeric(18,2),
  setnumber numeric(10)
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
  branchcode varchar(10),
  subheadcode varchar(10),
  activationdate date,
  deactivationdate date
);

create table arremast (
  firmnumber varchar(10),
  financialyear numeric(4),
  cclientcode varchar(20),
  choldername varchar(100),
  cagentcode varchar(20),
  cagentname varchar(100),
  cbranchcode varchar(10),
  cfamilyincl integer,
  cstatus varchar(1),
  copendate date
);

create table ldclientmaster (
  firmnumber varchar(10),
  financialyear numeric(4),
  clientcode varchar(20),
  advisecode varchar(20),
  branchho varchar(10),
  familygroup varchar(20),
  subfamilygroup varchar(20),
  curdealer varchar(20),
  introducercode varchar(20),
  curbranchcode varchar(10),
  curch varchar(10),
  cursmncode varchar(20),
  cfamsmncode varchar(20),
  printflag varchar(1),
  digitalflag varchar(1),
  statementmode varchar(1),
  digitalprovider varchar(10),
  digitalid varchar(50)
);

create table ldadvisor (
  advisecode varchar(20),
  familycode varchar(20),
  subfamily varchar(20),
  curadvisecode varchar(20),
  teamleader varchar(20),
  introducerid varchar(20)
);

create table ldrelmgrbranch (
  mbbranchcode varchar(10),
  relmgrcode varchar(20)
);

create table ldfamilyclient (
  firmnumber varchar(10),
  clientcode varchar(20),
  familycode varchar(20),
  branchcode varchar(10),
  familydate date
);

create table digitalstatement (
  firmnumber varchar(10),
  financialyear varchar(8),
  campcd varchar(10),
  zfyear varchar(8),
  zsubscri varchar(20),
  zcompname varchar(100),
  zrawbill varchar(100),
  doctype varchar(20),
  dbilldt date,
  response_received varchar(20),
  billdata varchar(200),
  settlement_type varchar(10),
  recordno numeric(10),
  filename varchar(400),
  filelink varchar(400),
  remarks varchar(200),
  inbranch varchar(10),
  curbranch varchar(10),
  curch varchar(10),
  msproc numeric(1),
  cursmn varchar(20),
  cfamsmn varchar(20),
  email varchar(100),
  zbilltyp varchar(10),
  filestatus varchar(30),
  filemoved varchar(30)
);

create table clientdatafull (
  firmnumber varchar(10),
  clientkeyname varchar(20),
  clientcode varchar(20),
  clientname varchar(100),
  stbnumber varchar(20),
  subhonumber varchar(10),
  sbuid varchar(10),
  hoid varchar(10),
  smlcode varchar(20),
  smlname varchar(100),
  dealercode varchar(20),
  dealername varchar(100),
  rmcode varchar(20),
  rmname varchar(100),
  curdlrcode varchar(20),
  curdlrsmlno varchar(20),
  papdno varchar(20),
  clientstatus integer,
  subscriberstat varchar(2),
  dighseponln varchar(1),
  chfromad varchar(1),
  dealernumber varchar(20),
  familynumber varchar(20),
  subfamilynumber varchar(20),
  branchlevel1 varchar(20),
  branchlevel2 varchar(20),
  branchlevel3 varchar(20)
);

create table ldbranch (
  branchid varchar(10),
  sbudetid varchar(10),
  sbudetvcode varchar(20),
  hoid varchar(10),
  branchlvalue varchar(50),
  branchlvaluecode varchar(20),
  branchlevel integer,
  mapbranch varchar(10)
);

create table zsubscri (
  campcd varchar(10),
  clientkeyname varchar(20),
  zsubscri varchar(20),
  zcompname varchar(100),
  zrawbill varchar(100),
  response_received varchar(20),
  billdata varchar(200),
  inbranch varchar(10),
  curbranch varchar(10),
  curch varchar(10),
  cursmn varchar(20),
  zbilltyp varchar(10)
);

create table zdealmbr (
  ecode varchar(20),
  faname varchar(20)
);

create table zbilltyp (
  zbilltyp varchar(10),
  family varchar(20),
  subfmly varchar(20)
);

create table billaddress (
  firmnumber varchar(10),
  cl_code varchar(20),
  long_name varchar(100),
  addr1 varchar(100),
  addr2 varchar(100),
  addr3 varchar(100),
  stt_flag varchar(1),
  stamp_flag varchar(1),
  stax_flag varchar(1)
);

create table billtransactions (
  firmnumber varchar(10),
  exchange varchar(10),
  exchange_cd varchar(10),
  recordno numeric(10),
  settlement_no numeric(10),
  book_type varchar(10),
  cl_code varchar(20),
  security_cd varchar(20),
  buy_sell varchar(1),
  quantity numeric(18,4),
  rate numeric(18,4),
  trade_date date
);

create table bookhdr (
  firm_number varchar(10),
  exch_code varchar(10),
  location_code varchar(10),
  book_no numeric(10),
  book_type varchar(20)
);

create table familymaster (
  firmnumber varchar(10),
  familycode varchar(20),
  familyname varchar(100)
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

create table stocktrades (
  firmnumber varchar(10),
  financialyear integer,
  exchange varchar(10),
  bendpcode varchar(10),
  bendpid varchar(20),
  accode varchar(20),
  clientcode varchar(20),
  familycode varchar(20),
  branchid varchar(10),
  hbranch varchar(10),
  curdealercode varchar(20),
  dpfamilycode varchar(20),
  dpsubfamilycode varchar(20),
  dpcode varchar(20),
  currentdealer varchar(20),
  dpteamcode varchar(20),
  dpintroducercode varchar(20),
  relationshipmgr varchar(20),
  scripcode varchar(20),
  series varchar(5),
  expirydate date,
  strikeprice numeric(18,2),
  optiontype varchar(2),
  transactiondate date,
  buysell char(1),
  quantity numeric(18),
  rate numeric(18,4),
  noncmvdate date
);

create table poaholding (
  firmnumber varchar(10),
  financialyear integer,
  exchange varchar(10),
  bendpcode varchar(10),
  bendpid varchar(20),
  clientcode varchar(20),
  clientname varchar(100),
  familycode varchar(20),
  branchid varchar(10),
  hbranch varchar(10),
  curdealercode varchar(20),
  dpfamilycode varchar(20),
  dpsubfamilycode varchar(20),
  dpcode varchar(20),
  currentdealer varchar(20),
  dpteamcode varchar(20),
  dpintroducercode varchar(20),
  relationshipmgr varchar(20),
  scripcode varchar(20),
  isin varchar(12),
  poadate date,
  poastatus varchar(10),
  buysell char(1),
  quantity numeric(18),
  lockinqty numeric(18),
  pledgeqty numeric(18),
  freeqty numeric(18),
  earmarkqty numeric(18),
  noncmvdate date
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

create or replace function getdate() returns timestamp as $$
begin
  return localtimestamp(0);
end;
$$ language plpgsql;

create or replace function sil_ir_recd_code(tnRecctyp numeric) returns varchar as $$
begin
  return (select description from sil_ir_recd where irecctyp = tnRecctyp);
end;
$$ language plpgsql;

create sequence ldx_log1010_id_seq;

create or replace view billinst_vw as select firmnumber, client_cd, branch_cd, spare_b, spare_e, dealer_cd, spare_3, remisier_cd, spare_a, sales_resp_cd, spare_h from client_mst;

create or replace function pkg_fut_demat_processing.pr_translastcall(tcfirmnumber varchar, tcfinancialyear varchar, tcsegmentcode varchar, tcbooktypecode varchar, tnvallan numeric, tcsymbol varchar, tdtransactiondate date, tnadjustfactor numeric) returns integer language plpgsql as $$
declare
  lnrows integer;
begin
  if tnadjustfactor < 0 then
    raise exception 'PR_TRANSLASTCALL: adjust factor % of % must not be negative', tnadjustfactor, trim(tcsymbol);
  end if;
  tnadjustfactor := coalesce(nullif(tnadjustfactor, 0), 1);
  delete from cashtrades where firmnumber = trim(tcfirmnumber) and exchange = trim(tcsegmentcode) and booktype = trim(tcbooktypecode)
    and settlementno = tnvallan and scripcode = trim(tcsymbol) and transactiondate = tdtransactiondate and tradetype = 'L';
  insert into cashtrades (firmnumber, exchange, booktype, settlementno, transactiondate, clientcode, scripcode, buysell, tradetype, quantity, marketrate, brokerage)
  select firmnumber, exchange, booktype, tnvallan, tdtransactiondate, clientcode, scripcode,
         case when sum(case when buysell = 'B' then quantity else -quantity end) > 0 then 'B' else 'S' end, 'L',
         abs(sum(case when buysell = 'B' then quantity else -quantity end)) * tnadjustfactor,
         round(abs(sum(case when buysell = 'B' then quantity * marketrate else -quantity * marketrate end) / sum(case when buysell = 'B' then quantity else -quantity end)) / tnadjustfactor, 4), 0
    from fotrades
   where firmnumber = trim(tcfirmnumber) and exchange = trim(tcsegmentcode) and booktype = trim(tcbooktypecode)
     and settlementno = tnvallan and scripcode = trim(tcsymbol) and expirydate = tdtransactiondate and coalesce(strikeprice, 0) = 0
   group by firmnumber, exchange, booktype, clientcode, scripcode
  having sum(case when buysell = 'B' then quantity else -quantity end) <> 0;
  get diagnostics lnrows = row_count;
  return lnrows;
end $$;

create or replace function todate(date) returns date language sql immutable as $$ select $1 $$;

create table if not exists mstapp.mst_firm (firm_cd varchar(10), firm_name varchar(100), firmname varchar(100));

create table dt_archiveswitch (
  reportname varchar(30),
  dayoffset numeric(4),
  isback numeric(1)
);

create table exdocdate_prevyear (like exdocdate);

create table telraria.endorse_brokreport_prevyear (like telraria.endorse_brokreport);

-- getTurnoverrefund previous-year angles (17, 30, 31, 33, 78): the branch and zone masters of the previous year
create table branch_prevyear (like branch);

create table zone_prevyear (like zone);

-- Grossledgerplusnetposition / getRMreport: each client's turnover, brokerage and trading days per firm and exchange
create view turnovers as select party_code pc, firmnumber, exchange, sum(nvl(turnover, 0)) turnover, sum(case when nvl(buyqty, 0) > 0 and nvl(sellqty, 0) > 0 then nvl(turnover, 0) else 0 end) tradingturnover, sum(case when nvl(buyqty, 0) > 0 and nvl(sellqty, 0) > 0 then 0 else nvl(turnover, 0) end) deliveryturnover, sum(nvl(brokerage, 0)) brokerage, count(distinct tradedate) noofdays, min(tradedate) fromdate, max(tradedate) todate from tradebook where nvl(deleted, 0) = 0 and nvl(cancelled, 'N') <> 'Y' group by party_code, firmnumber, exchange;

-- AldeRia.branomex.getClientlisttable (second pass): the client master under the client list's names, read by the angles' inner select
create view clientall as select clientmst.*, cstfirmnumber firmnumber, cstaccno party_code, cstname1 party_name, cstbranchcode branch_code, cstbranchcode branchcode, cstbranchcode branchid, cstfmcode familycode, case when nvl(cststatus, 'A') = 'I' then 0 else 1 end active from clientmst;
-- AldeRia.branomex.getClientlisttable: the firm's client list that angles 18, 19, 20 and 22 read
create view clientlist as select firmnumber, party_code, party_name, familycode, branchid, cstmobile mobile, active, branch_code, branchcode from clientall;
-- AldeRia.branomex.getClientlisttable: a client's code, name, branch, family, active flag and PAN with its firm, the inner select of
-- angles 4, 12, 13, 57, 64, 66, 67 and 84 (both members of their unions)
create view clientfirm as select party_code, party_name, branch_code, branchcode, familycode, active, branchid, cstpan pan, firmnumber from clientall;
-- AldeRia.branomex.getClientlisttable angles 50, 52, 55, 58: a client's family inclusion of a firm and year
create view clientfamily as select firmnumber f, cclientcode c, financialyear y, cfamilyincl from arremast;
-- brokqry.getCashTurnover 12, 16, 32, 112, 113: each contract memo beside each trade group of its party, day and exchange (the
-- cashtrades lines with a quantity by book type, settlement, branch, product and buy/sell, as the statement's trade rows); the
-- memo's turnover and charges stand beside its first group only, so the memo counts once however many groups it has (stt keeps
-- its null, no STT, on every group: 0 beside the others)
create view contractmemogroups as select m.firmnumber, m.docno, m.doctype, m.transactiondate, m.party_code, m.exchange, m.booktype, m.settno, m.branchcode, m.deleted, m.back,
  g.booktype tradebooktype, g.settlementno tradesettlementno, g.branchcode tradebranchcode, g.productcode tradeproductcode, g.buysell tradebuysell,
  case when g.groupno = 1 then m.sales_turnover end sales_turnover, case when g.groupno = 1 then m.stt else 0 * m.stt end stt,
  case when g.groupno = 1 then m.st1amt end st1amt, case when g.groupno = 1 then m.sbcess end sbcess, case when g.groupno = 1 then m.swachh end swachh,
  case when g.groupno = 1 then m.krishna end krishna, case when g.groupno = 1 then m.ipftamt end ipftamt, case when g.groupno = 1 then m.cdamt end cdamt,
  case when g.groupno = 1 then m.mcsamt end mcsamt, case when g.groupno = 1 then m.tpamt end tpamt, case when g.groupno = 1 then m.epamt end epamt,
  case when g.groupno = 1 then m.ocamt end ocamt
  from contractmemo m join (select firmnumber, exchange, transactiondate, clientcode, booktype, settlementno, branchcode, productcode, buysell,
    row_number() over (partition by firmnumber, exchange, transactiondate, clientcode order by booktype, settlementno, branchcode, productcode, buysell) groupno
    from cashtrades where nvl(quantity, 0) <> 0 group by firmnumber, exchange, transactiondate, clientcode, booktype, settlementno, branchcode, productcode, buysell) g
  on g.firmnumber = m.firmnumber and g.clientcode = m.party_code and g.transactiondate = m.transactiondate and g.exchange = m.exchange;
