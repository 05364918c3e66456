-- AutoWeighingSystem: the plainest tables the B_* methods need, and the seed rows a job needs to begin.
SET NAMES utf8mb4;

CREATE TABLE IF NOT EXISTS MultiLanguage (
  FormName varchar(100) NOT NULL,
  ControlName varchar(100) NOT NULL,
  Language varchar(10) NOT NULL,
  ControlText varchar(500) NOT NULL,
  PRIMARY KEY (FormName, ControlName, Language)
) DEFAULT CHARSET=utf8mb4;

-- 词库（下拉选项）：GetWords
CREATE TABLE IF NOT EXISTS WordBank (
  WordType varchar(50) NOT NULL,
  WordCode varchar(50) NOT NULL,
  Language varchar(10) NOT NULL,
  WordName varchar(200) NOT NULL,
  Sort int NOT NULL DEFAULT 0,
  PRIMARY KEY (WordType, WordCode, Language)
) DEFAULT CHARSET=utf8mb4;

-- 日期范围（WordCode = 天数）
INSERT IGNORE INTO WordBank (WordType, WordCode, Language, WordName, Sort) VALUES
  ('DateRange','1','zh-CN','今天',1), ('DateRange','3','zh-CN','最近3天',2), ('DateRange','7','zh-CN','最近7天',3),
  ('DateRange','1','en-US','Today',1), ('DateRange','3','en-US','Last 3 days',2), ('DateRange','7','en-US','Last 7 days',3);

CREATE TABLE IF NOT EXISTS Materials (
  MaterialNo varchar(50) NOT NULL PRIMARY KEY,
  PartName varchar(200) NULL,
  MaterialType varchar(50) NULL
) DEFAULT CHARSET=utf8mb4;

-- 料桶：PartNo = 桶内物料，Qty = 存量，ScaleNo = 供料给该秤的料罐，InService = 同一物料有多桶时由该桶供料（多槽服务配置）
CREATE TABLE IF NOT EXISTS Buckets (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  AreaNo int NOT NULL DEFAULT 0,
  BucketGroup int NULL,
  BucketNo varchar(50) NOT NULL,
  PlcBucketNo int NOT NULL DEFAULT 0,
  PartNo varchar(50) NULL,
  Qty decimal(18,3) NOT NULL DEFAULT 0,
  ScaleNo varchar(10) NULL,
  InService tinyint(1) NOT NULL DEFAULT 1,
  EditTime datetime NULL
) DEFAULT CHARSET=utf8mb4;

-- 管道：ChannelType = 磅秤（"1"/"2"/"3"），ChannelNo = 进料阀 1..8，BucketID = Buckets.id（0 = 无）
CREATE TABLE IF NOT EXISTS Channels (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ChannelType varchar(10) NOT NULL,
  ChannelNo int NOT NULL,
  BucketID int NOT NULL DEFAULT 0,
  EditTime datetime NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS BucketStockAdjustment (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  AreaNo int NOT NULL,
  BucketNo varchar(50) NOT NULL,
  MaterialNo varchar(50) NULL,
  Qty decimal(18,3) NOT NULL,
  AdjustFlag int NOT NULL,
  AdjustTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- 料桶投料条码
CREATE TABLE IF NOT EXISTS MaterialBarcode (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  BucketID int NOT NULL,
  Barcode varchar(100) NOT NULL,
  InTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS MenuLevels (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  MenuName varchar(100) NOT NULL,
  MenuHeader varchar(200) NULL,
  LevelID int NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

-- 用户：LevelID = 权限等级（菜单项 MenuLevels.LevelID 不大于它时可用）；首个用户 admin / admin
CREATE TABLE IF NOT EXISTS Users (
  UserName varchar(50) NOT NULL PRIMARY KEY,
  Password varchar(100) COLLATE utf8mb4_bin NOT NULL,
  LevelID int NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO Users (UserName, Password, LevelID) VALUES ('admin','admin',9);

-- 各秤默认称量参数：Speed2 = 停止值
CREATE TABLE IF NOT EXISTS DefaultParameters (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ScaleNo varchar(10) NOT NULL,
  Speed1 decimal(18,3) NOT NULL DEFAULT 0,
  Speed2 decimal(18,3) NOT NULL DEFAULT 0,
  DropDiff decimal(18,3) NOT NULL DEFAULT 0,
  Tolerance decimal(18,3) NOT NULL DEFAULT 0,
  UNIQUE KEY (ScaleNo)
) DEFAULT CHARSET=utf8mb4;

-- 配方：FormulaGUID = 配方名 + 版本
CREATE TABLE IF NOT EXISTS Formulas (
  FormulaGUID varchar(100) NOT NULL PRIMARY KEY,
  FormulaNo varchar(50) NOT NULL,
  FormulaName varchar(200) NULL,
  SpecCode varchar(50) NULL
) DEFAULT CHARSET=utf8mb4;

-- 配方明细：各秤各段的原料与称量参数（下达工单时复制到 WorkOrderFormula）
CREATE TABLE IF NOT EXISTS FormulaEntries (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FormulaGUID varchar(100) NOT NULL,
  ScaleNo varchar(10) NOT NULL,
  StepNo int NOT NULL,
  Sequence int NOT NULL DEFAULT 0,
  MaterialNo varchar(50) NOT NULL,
  MaterialWeight decimal(18,3) NOT NULL DEFAULT 0,
  Speed1 decimal(18,3) NOT NULL DEFAULT 0,
  DropDiff decimal(18,3) NOT NULL DEFAULT 0,
  Tolerance decimal(18,3) NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

-- 配方排料：各秤各段的排料延时
CREATE TABLE IF NOT EXISTS BlowdownRouting (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FormulaGUID varchar(100) NOT NULL,
  StepNo int NOT NULL,
  ScaleNo varchar(10) NOT NULL,
  `Interval` int NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

-- 密炼工艺
CREATE TABLE IF NOT EXISTS MixerProcess (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FormulaGUID varchar(100) NOT NULL,
  SN int NOT NULL,
  StepNo int NOT NULL DEFAULT 0,
  ConfigCode varchar(20) NOT NULL,
  `Condition` int NOT NULL DEFAULT 0,
  MixingTime decimal(18,3) NOT NULL DEFAULT 0,
  Temperature decimal(18,3) NOT NULL DEFAULT 0,
  Pressure decimal(18,3) NOT NULL DEFAULT 0,
  Speed decimal(18,3) NOT NULL DEFAULT 0,
  DownTime decimal(18,3) NOT NULL DEFAULT 0,
  UpTime decimal(18,3) NOT NULL DEFAULT 0,
  TippingBucketTime int NOT NULL DEFAULT 0,
  Type int NOT NULL DEFAULT 0,
  MaterialCode varchar(50) NULL,
  IsMixEnd int NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ProcessMessages (
  ConfigCode varchar(20) NOT NULL,
  Language varchar(10) NOT NULL,
  ProcessMassage varchar(200) NOT NULL,
  PRIMARY KEY (ConfigCode, Language)
) DEFAULT CHARSET=utf8mb4;

-- 工单：OrderState 1 已下达，2 进行中，3 完成；CurrentBatch = 已完成批次
CREATE TABLE IF NOT EXISTS WorkOrders (
  WorkOrderNo varchar(50) NOT NULL PRIMARY KEY,
  FormulaGUID varchar(100) NOT NULL,
  `LineNo` varchar(20) NULL,
  BU_Code varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  StartBatch int NOT NULL DEFAULT 0,
  CurrentBatch int NOT NULL DEFAULT 0,
  OrderState int NOT NULL DEFAULT 1,
  CreateTime datetime NULL
) DEFAULT CHARSET=utf8mb4;

-- 工单配方明细（下达时由配方复制）
CREATE TABLE IF NOT EXISTS WorkOrderFormula (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NOT NULL,
  FormulaGUID varchar(100) NOT NULL,
  ScaleNo varchar(10) NOT NULL,
  StepNo int NOT NULL,
  Sequence int NOT NULL DEFAULT 0,
  MaterialNo varchar(50) NOT NULL,
  MaterialWeight decimal(18,3) NOT NULL DEFAULT 0,
  Speed1 decimal(18,3) NOT NULL DEFAULT 0,
  DropDiff decimal(18,3) NOT NULL DEFAULT 0,
  Tolerance decimal(18,3) NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

-- 称量记录：RecordType 1 最终称量，2 分次计量，3 胶料条码
CREATE TABLE IF NOT EXISTS WeighingRecords (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NOT NULL,
  Batch int NOT NULL,
  ScaleNo varchar(10) NULL,
  StepNo int NOT NULL DEFAULT 0,
  AreaNo int NOT NULL DEFAULT 0,
  BucketNo int NOT NULL DEFAULT 0,
  BucketGroupNo int NOT NULL DEFAULT 0,
  ChannelNo int NOT NULL DEFAULT 0,
  MaterialNo varchar(100) NULL,
  WeighingValue decimal(18,3) NOT NULL DEFAULT 0,
  MeasurementIndex int NULL,
  IsLastMeter int NULL,
  RecordType int NOT NULL DEFAULT 1,
  WeighingTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS WeighingRecheckRecords (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  ScaleNo varchar(10) NULL,
  StepNo int NOT NULL DEFAULT 0,
  WeighingValue decimal(18,3) NOT NULL DEFAULT 0,
  RecheckTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS WorkOrderCompletions (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NOT NULL,
  Batch int NOT NULL,
  BatchWeight decimal(18,3) NOT NULL DEFAULT 0,
  CompleteTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- 数据采集：历史、最新值、机台状态
CREATE TABLE IF NOT EXISTS DataCollection (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  LineID int NOT NULL,
  MachineType int NOT NULL,
  AttributeID varchar(100) NULL,
  AttributeName varchar(100) NULL,
  AttributeValue varchar(200) NULL,
  CollectTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS DataCollectionRealTime (
  LineID int NOT NULL,
  MachineType int NOT NULL,
  AttributeID varchar(100) NOT NULL,
  AttributeName varchar(100) NULL,
  AttributeValue varchar(200) NULL,
  WorkOrderNo varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  UpdateTime datetime NOT NULL,
  PRIMARY KEY (LineID, MachineType, AttributeID)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS MachineState (
  LineID int NOT NULL,
  MachineType int NOT NULL,
  AttributeValue varchar(200) NULL,
  UpdateTime datetime NOT NULL,
  PRIMARY KEY (LineID, MachineType)
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS RubberTemperature (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  LineID int NOT NULL DEFAULT 0,
  DischargeTemp decimal(18,3) NOT NULL DEFAULT 0,
  RecordTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ManHours (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NOT NULL,
  Corp varchar(50) NULL,
  MachineID int NOT NULL DEFAULT 0,
  Batch int NOT NULL,
  StartTime datetime NOT NULL,
  EndTime datetime NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS ProcessDataCollection (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  WorkOrderNo varchar(50) NULL,
  Batch int NOT NULL DEFAULT 0,
  LineID int NOT NULL DEFAULT 0,
  MachineType int NOT NULL DEFAULT 0,
  ProcessType int NOT NULL DEFAULT 0,
  AttributeID varchar(100) NULL,
  AttributeName varchar(100) NULL,
  AttributeValue varchar(200) NULL,
  CollectTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- 异常记录；AlarmGroup 'ALL' = 全部
CREATE TABLE IF NOT EXISTS AlarmGroups (
  AlarmGroup varchar(20) NOT NULL PRIMARY KEY,
  GroupDescription varchar(200) NOT NULL
) DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO AlarmGroups (AlarmGroup, GroupDescription) VALUES ('ALL','全部');

CREATE TABLE IF NOT EXISTS AlarmLog (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  AlarmGroup varchar(20) NOT NULL,
  AlarmTime datetime NOT NULL,
  AlarmCode varchar(50) NULL,
  AlarmMsg varchar(500) NULL,
  Notes varchar(500) NULL
) DEFAULT CHARSET=utf8mb4;

-- MES 服务器的替身：上辅机 / 胶料秤物料变更（Flag "M1" / "M3"）
CREATE TABLE IF NOT EXISTS MesOutbox (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  MaterialNo varchar(50) NULL,
  Weight varchar(50) NULL,
  Batch varchar(20) NULL,
  Flag varchar(10) NOT NULL,
  CreateTime datetime NOT NULL
) DEFAULT CHARSET=utf8mb4;

-- 出厂设置的 PLC 开关（IOGroup '3'；IOGroup2 'B' = 密炼机 PLC，其余 = 配料秤 PLC），值读自 PLC
CREATE TABLE IF NOT EXISTS ConfigItems (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  IOGroup varchar(10) NOT NULL,
  IOGroup2 varchar(10) NOT NULL DEFAULT 'A',
  IOName varchar(200) NOT NULL,
  IOAddress varchar(20) NOT NULL
) DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO ConfigItems (id, IOGroup, IOGroup2, IOName, IOAddress) VALUES
  (1,'3','A','大秤启用','M1100'),(2,'3','A','小秤启用','M1101'),(3,'3','A','油料秤启用','M1102'),
  (4,'3','A','橡胶备料站启用','M1103'),(5,'3','B','密炼机自动控制','M1100');

INSERT IGNORE INTO DefaultParameters (id, ScaleNo, Speed1, Speed2, DropDiff, Tolerance) VALUES
  (1,'1',0,0,0,0),(2,'2',0,0,0,0),(3,'3',0,0,0,0);

-- 菜单权限：ucMenu 各项（MenuName = 控件名）的最低等级；0 = 未登入亦可用（登入、结束、语言），9 = 管理员
INSERT IGNORE INTO MenuLevels (id, MenuName, MenuHeader, LevelID) VALUES
  (1,'mBaseInfo','Basic Data',0),(2,'mMaterials','Materials',5),(3,'mMaterialAndBucket','Materials and Tanks',5),
  (4,'mFormula','Formula',5),(5,'mLogin','Login',0),(6,'mLogout','Logout',1),(7,'mExit','Exit',0),
  (8,'MMaterial','Material',1),(9,'mBarcode','Material Barcode',1),(10,'mBucketStockAdd','Tank Storage Add',1),
  (11,'mBucketStock','Tank Stock Adjust',5),(12,'MMfg','Manufacturing',1),(13,'mWorkOrder','Work Order',1),
  (14,'mMultiTankChoice','Multi Tank Choice',5),(15,'mWorkingParameterModify','Working Parameters',5),
  (16,'MRpt','Reports',1),(17,'mWeighingRecord','Weighing Record',1),(18,'mFractionalWeighingRecord','Fractional Weighing Record',1),
  (19,'mErrorRecord','Error Record',1),(20,'mWeighingRecheckRecord','Weighing Recheck Record',1),
  (21,'mBatchCurveGraph','Batch Curve Graph',1),(22,'mMaterialConsumption','Material Consumption',1),
  (23,'mMaterialStoring','Material Storing',1),(24,'MSys','System',0),(25,'mPassword','Change Password',1),
  (26,'mLanguage','Language',0),(27,'mWeighingParaConf','Weighing Parameters',9),(28,'mBlowdownParaConf','Blowdown Parameters',9),
  (29,'mTanksAndChannel','Tanks and Channels',9),(30,'mFactoryParaConf','Factory Parameters',9);

-- 整厂共用数据库的替身：上辅机与原料区的配置关系、各机台的料号
CREATE TABLE IF NOT EXISTS RemoteMachineArea (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  MachineID varchar(20) NOT NULL,
  AreaNo int NOT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS RemoteMachinePartNo (
  id int NOT NULL AUTO_INCREMENT PRIMARY KEY,
  MachineID varchar(20) NOT NULL,
  PartNo varchar(50) NOT NULL
) DEFAULT CHARSET=utf8mb4;
