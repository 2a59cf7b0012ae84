-- Profile store of i_ImpDokExlNexo, created in the nexo database (the one sSqlConn points at).
-- A profile is one row: the application's name (Settings Nazwa), the profile key (the document
-- type prefix, e.g. "FS_", followed by the name the user gave), the nexo user's id, and the
-- profile itself as JSON in Wartosc.
-- Run once, e.g. in SSMS or with sqlcmd; running it again keeps the table and recreates the
-- procedures.

IF OBJECT_ID(N'[dbo].[__i-sys_Parametry]', N'U') IS NULL
    CREATE TABLE [dbo].[__i-sys_Parametry]
    (
        [Id] INT IDENTITY(1, 1) NOT NULL PRIMARY KEY,
        [NazwaApp] NVARCHAR(100) NOT NULL,
        [NazwaProfilu] NVARCHAR(200) NOT NULL,
        [IdUsera] INT NOT NULL,
        [Wartosc] NVARCHAR(MAX) NULL,
        CONSTRAINT [UQ___i-sys_Parametry] UNIQUE ([NazwaApp], [NazwaProfilu], [IdUsera])
    );
GO

IF OBJECT_ID(N'[dbo].[__i-sys_Pobierz_Parametr]', N'P') IS NOT NULL
    DROP PROCEDURE [dbo].[__i-sys_Pobierz_Parametr];
GO
-- One profile's JSON, in the column Wartosc (PageChooseFileExcel_ViewModel.PobierzProfil).
CREATE PROCEDURE [dbo].[__i-sys_Pobierz_Parametr]
    @nazwa_app NVARCHAR(100),
    @nazwa_profilu NVARCHAR(200),
    @id_usera INT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT [Wartosc]
    FROM [dbo].[__i-sys_Parametry]
    WHERE [NazwaApp] = @nazwa_app AND [NazwaProfilu] = @nazwa_profilu AND [IdUsera] = @id_usera;
END
GO

IF OBJECT_ID(N'[dbo].[__i-sys_Zapisz_Parametr]', N'P') IS NOT NULL
    DROP PROCEDURE [dbo].[__i-sys_Zapisz_Parametr];
GO
-- Saves a profile, or overwrites the one stored under the same key (Views.ZapiszProfil).
CREATE PROCEDURE [dbo].[__i-sys_Zapisz_Parametr]
    @nazwa_app NVARCHAR(100),
    @nazwa_profilu NVARCHAR(200),
    @id_usera INT,
    @wartosc NVARCHAR(MAX)
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE [dbo].[__i-sys_Parametry]
    SET [Wartosc] = @wartosc
    WHERE [NazwaApp] = @nazwa_app AND [NazwaProfilu] = @nazwa_profilu AND [IdUsera] = @id_usera;
    IF @@ROWCOUNT = 0
        INSERT INTO [dbo].[__i-sys_Parametry] ([NazwaApp], [NazwaProfilu], [IdUsera], [Wartosc])
        VALUES (@nazwa_app, @nazwa_profilu, @id_usera, @wartosc);
END
GO

IF OBJECT_ID(N'[dbo].[__i-sys_Pobierz_Liste_Parametrow]', N'P') IS NOT NULL
    DROP PROCEDURE [dbo].[__i-sys_Pobierz_Liste_Parametrow];
GO
-- The keys of all the user's profiles for the application, in the column NazwaProfilu
-- (ViewModel.ZaladujProfil_ViewModel, which keeps those of one type).
CREATE PROCEDURE [dbo].[__i-sys_Pobierz_Liste_Parametrow]
    @nazwa_app NVARCHAR(100),
    @id_usera INT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT [NazwaProfilu]
    FROM [dbo].[__i-sys_Parametry]
    WHERE [NazwaApp] = @nazwa_app AND [IdUsera] = @id_usera
    ORDER BY [NazwaProfilu];
END
GO
