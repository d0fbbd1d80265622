-- Agile OA 数据库结构与初始数据 (PostgreSQL).
create table Department (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000),
    Level int not null default 0,
    Sequence int not null default 0,
    ParentId varchar(40) references Department(Id) on delete cascade
);
create table Users (
    Id varchar(40) primary key,
    Nickname varchar(255) unique,
    Password varchar(255),
    Name varchar(255),
    Sex varchar(20),
    Duty varchar(255),
    Email varchar(255),
    Description varchar(1000),
    Sequence int not null default 0,
    DepartmentId varchar(40) references Department(Id) on delete cascade
);
create table Role (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000)
);
create table WorkflowRole (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000)
);
create table UserRole (
    UserId varchar(40) not null,
    RoleId varchar(40) not null
);
create table UserWorkflowRole (
    UserId varchar(40) not null,
    WorkflowRoleId varchar(40) not null
);
create table WorkflowInstance (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000),
    Template varchar(255),
    Status varchar(20),
    StartTime timestamp,
    FinishTime timestamp
);
create table WorkflowTask (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000),
    Type varchar(20),
    Status varchar(20),
    StartTime timestamp,
    FinishTime timestamp,
    UserId varchar(40),
    UserName varchar(255),
    InstanceId varchar(40) references WorkflowInstance(Id) on delete cascade
);
create table WorkflowControl (
    Id varchar(40) primary key,
    Name varchar(255),
    Description varchar(1000),
    Type varchar(50),
    Text text,
    Attribute varchar(20),
    TaskId varchar(40) references WorkflowTask(Id) on delete cascade
);
create table WorkflowActivity (
    Id varchar(40) primary key,
    Content bytea
);

insert into Department (Id, Name, Description, Level, Sequence) values ('Agile.OA', 'Agile OA', '根部门', 0, 0);
insert into Users (Id, Nickname, Password, Name, Sequence, DepartmentId) values ('admin', 'admin', 'admin', '管理员', 0, 'Agile.OA');
-- 系统管理 (Admin/) 只对管理员角色开放.
insert into Role (Id, Name, Description) values ('Administrator', '系统管理员', '可以使用系统管理');
insert into UserRole (UserId, RoleId) values ('admin', 'Administrator');
