-- HServer.db: the suite's one database (DataBaseInterface("HServer")), built from this file.

CREATE TABLE SessionData (ServerUser TEXT, UserName TEXT, Password TEXT, Description TEXT, Subjection TEXT, LastName TEXT, FirstName TEXT, TerminalMac TEXT, AssignedServerMac TEXT, AssignedServerName TEXT, Comment TEXT, IsAdmin TEXT);

CREATE TABLE UserData (UserName TEXT, Password TEXT);

CREATE TABLE ClusterData (Mac TEXT, HostName TEXT, Iep TEXT, ClusterMode TEXT, AccountUserName TEXT, AccountUserPassword TEXT);

CREATE TABLE DeviceData (LastLoginUserName TEXT, DeviceName TEXT, DeviceType TEXT, HardwareVersions TEXT, Mac TEXT, DeviceIp TEXT);

CREATE TABLE SoftwareData (Key TEXT, Value TEXT);
INSERT INTO SoftwareData (Key, Value) VALUES ('Password', '');
INSERT INTO SoftwareData (Key, Value) VALUES ('TPassword', '');
INSERT INTO SoftwareData (Key, Value) VALUES ('MaintenanceModeStatus', '0');

CREATE TABLE LanguageData (English TEXT, Chinese TEXT);
INSERT INTO LanguageData (English, Chinese) VALUES
('Abnormal', '异常'),
('Available', '可用'),
('Background Setting', '背景设置'),
('Color Setting', '颜色设置'),
('Connect Session', '连接会话'),
('Connect Status', '连接状态'),
('DNS Server', 'DNS 服务器'),
('Delete Terminal', '删除终端'),
('Extern Disk', '外部磁盘'),
('Gateway', '网关'),
('Getting the host info,please wait...', '正在获取主机信息，请稍候...'),
('Graphics Card', '显卡'),
('Hardware Info', '硬件信息'),
('IPv4 Address', 'IPv4 地址'),
('Initiative number length of variable part can not exceed ', '可变部分起始编号长度不能超过'),
('Initiative number of variable part can not be ampty', '可变部分起始编号不能为空'),
('Initiative number of variable part can not be negative integer', '可变部分起始编号不能为负整数'),
('Initiative number of variable part can not less than 0', '可变部分起始编号不能小于0'),
('Kernel Version', '内核版本'),
('Local', '本机'),
('Local Disk', '本地磁盘'),
('Logined', '已登录'),
('Logon User Count', '登录用户数'),
('Memory', '内存'),
('Motherboard', '主板'),
('Network Name', '网络名称'),
('Normal', '正常'),
('Not Logined', '未登录'),
('Offline', '离线'),
('One-key starting now,please wait...', '正在一键启动，请稍候...'),
('Online', '在线'),
('Operate System', '操作系统'),
('Paaaword should consist of following characters : Letter,Number,Special characters !@#$%^&*()', '密码应由以下字符组成：字母、数字、特殊字符 !@#$%^&*()'),
('Password can not be empty!', '密码不能为空！'),
('Password length can not exceed ', '密码长度不能超过'),
('Password length can not less than ', '密码长度不能小于'),
('Physical Address', '物理地址'),
('Physical Memory', '物理内存'),
('Processer', '处理器'),
('Progress:{0}/{1}', '进度：{0}/{1}'),
('RDP version set failed!', 'RDP 版本设置失败！'),
('RDP version set successfully!', 'RDP 版本设置成功！'),
('Realtime Info', '实时信息'),
('Received Datas', '接收数据'),
('Refresh rate set up failed.', '刷新率设置失败。'),
('Refresh rate set up successfully.', '刷新率设置成功。'),
('Removable Disk', '可移动磁盘'),
('Require to restart the terminal', '请求重启终端'),
('Require to set up USB failed.', '请求设置 USB 失败。'),
('Require to set up name failed.', '请求设置名称失败。'),
('Require to set up name successfully!', '请求设置名称成功！'),
('Require to set up resolution', '请求设置分辨率'),
('Require to turn off a terminal', '请求关闭终端'),
('Sent Datas', '发送数据'),
('Server Runtime', '服务器运行时间'),
('Speed', '速度'),
('Start XDS', '启动 XDS'),
('Stop XDS', '停止 XDS'),
('Subnet Mask', '子网掩码'),
('System Name', '系统名称'),
('System Type', '系统类型'),
('System Version', '系统版本'),
('TCP receiver initialization failed', 'TCP 接收端初始化失败'),
('Terminal Upgrade failed!', '终端升级失败！'),
('Terminal boot', '终端开机'),
('The operation will be finished in {0} minutes.', '操作将在 {0} 分钟后完成。'),
('The upgrade file has been issued successfully. Please wait for the terminal upgrade to complete.', '升级文件已下发成功，请等待终端升级完成。'),
('The various part format should be positive integer', '可变部分格式应为正整数'),
('Used', '已用'),
('Username Length can not exceed ', '用户名长度不能超过'),
('Username should consist of following characters : Letter,Number', '用户名应由以下字符组成：字母、数字'),
('Volume Setting', '音量设置'),
('to', '至'),
('{0} avilable,total {1}', '{0} 可用，共 {1}');
