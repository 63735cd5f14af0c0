-- Tables of the MELDADEX.APP.DB data-access classes: plain SQL, each statement ends with a semicolon.
CREATE TABLE MELDADEX_ApplicationData (
    ID INT NOT NULL,
    Style INT NOT NULL,
    DataText VARCHAR(255) NULL,
    DataValue VARCHAR(4000) NULL,
    PRIMARY KEY (ID, Style)
);

CREATE TABLE MELDADEX_ApplicationRole (
    ID INT NOT NULL PRIMARY KEY,
    AppID INT NOT NULL,
    Code VARCHAR(50) NULL,
    Name VARCHAR(255) NULL,
    Inactive INT NOT NULL,
    Privileges VARCHAR(4000) NULL,
    Rules VARCHAR(4000) NULL
);

CREATE TABLE MELDADEX_LoginRole (
    ID INT NOT NULL PRIMARY KEY,
    LoginID INT NOT NULL,
    ManagerRoleId INT NOT NULL
);

CREATE TABLE MELDADEX_LoginData (
    LoginID INT NOT NULL,
    DataID INT NOT NULL,
    Style INT NOT NULL,
    DataText VARCHAR(255) NULL,
    DataValue VARCHAR(4000) NULL,
    PRIMARY KEY (LoginID, DataID, Style)
);

CREATE TABLE MELDADEX_TableIndex (
    TableName VARCHAR(128) NOT NULL,
    ID INT NOT NULL,
    Name VARCHAR(128) NULL,
    ColumnName VARCHAR(128) NULL,
    PRIMARY KEY (TableName, ID)
);
