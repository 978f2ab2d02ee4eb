-- GesWork database (T-SQL). Only the tables and columns that the pages use.
CREATE TABLE Product (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(100) NOT NULL, Description nvarchar(500), Price float)
GO
CREATE TABLE Contact (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(100) NOT NULL, Phone nvarchar(50), Email nvarchar(100))
GO
CREATE TABLE Enterprise (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(100) NOT NULL, Phone nvarchar(50), IdOwnerUser nvarchar(256))
GO
CREATE TABLE Employee (ID int IDENTITY(1,1) PRIMARY KEY, IdEnterprise int NOT NULL, Name nvarchar(100) NOT NULL, Phone nvarchar(50))
GO
-- OwnerType: 0 contact, 1 enterprise, 2 employee; IdOwner is the ID of that row
CREATE TABLE Address (ID int IDENTITY(1,1) PRIMARY KEY, OwnerType int NOT NULL, IdOwner int NOT NULL, Street nvarchar(200), City nvarchar(100))
GO
-- Rating 0 Fria, 1 Templada, 2 Caliente; State 0 Abierta, 1 Ganada, 2 Perdida; EstimationMethod 0 Automatica, 1 Manual
CREATE TABLE Opportunity (ID int IDENTITY(1,1) PRIMARY KEY, Name nvarchar(100) NOT NULL, Amount float, Rating int NOT NULL, State int NOT NULL, EstimationMethod int NOT NULL)
GO
CREATE TABLE ActivityType (ID int PRIMARY KEY, Name nvarchar(50) NOT NULL)
GO
INSERT INTO ActivityType (ID, Name) VALUES (0, 'Cita'), (1, 'Mail'), (2, 'Llamada'), (3, 'Tarea')
GO
-- State 2 (Finalizada) is a finished activity
CREATE TABLE ActivityState (ID int PRIMARY KEY, Name nvarchar(50) NOT NULL)
GO
INSERT INTO ActivityState (ID, Name) VALUES (0, 'Pendiente'), (1, 'En curso'), (2, 'Finalizada')
GO
CREATE TABLE ActivityPriority (ID int PRIMARY KEY, Name nvarchar(50) NOT NULL)
GO
INSERT INTO ActivityPriority (ID, Name) VALUES (0, 'Baja'), (1, 'Normal'), (2, 'Alta')
GO
-- OwnerByType: 0 opportunity, 1 enterprise, 2 contact; IDToUser is the ID of that row
CREATE TABLE Activity (ID int IDENTITY(1,1) PRIMARY KEY, Owner nvarchar(256), OwnerByType int, IDToUser int, Subject nvarchar(200) NOT NULL,
    MSG_Text nvarchar(2000), StartDate datetime, DueDate datetime, ACC_Type int, ACC_State int, ACC_IDPriority int,
    ACC_Categories nvarchar(200), ACC_IDParentActivity int, AllDayEvent bit)
GO
