// Stands in for Electron's main process as ElectronNET.API 13.5.1 reaches it: a socket.io 2 server on
// 127.0.0.1 at the port in ELECTRONPORT or /electronPort=N that answers the bridge events the program
// sends. The app is this folder's package.json (its name and version); windows load their pages over
// HTTP; dialogs answer as a user accepting them would; the auto updater offers the update given at the
// start (--update VERSION, and --note TEXT for each line of its notes).
'use strict';

const crypto = require('crypto');
const fs = require('fs');
const http = require('http');
const https = require('https');
const os = require('os');
const path = require('path');
const app = require('./package.json');

const args = process.argv.slice(2);
const portArgument = args.find(arg => arg.toUpperCase().startsWith('/ELECTRONPORT='));
const port = Number(portArgument ? portArgument.split('=')[1] : process.env.ELECTRONPORT);
const valuesOf = name => args.flatMap((arg, index) => (arg === name ? [args[index + 1]] : []));
const [updateVersion] = valuesOf('--update');
const userAgent = `Mozilla/5.0 (${os.type()}; ${os.arch()}) ${app.name}/${app.version} Electron-stand-in Node/${process.versions.node}`;

const log = message => console.log(`${new Date().toISOString()} [electron] ${message}`);

// The program's registrations: event name -> the ids it listens under.
const listeners = {};
const windows = new Map();
let nextWindowId = 1;
let socket = null;

// The update's file: its name, version and notes, padded to its size.
const update = updateVersion && (() => {
    const content = Buffer.alloc(2_000_000);
    content.write(`${app.name} ${updateVersion}\n${valuesOf('--note').join('\n')}\n`);
    const sha512 = crypto.createHash('sha512').update(content).digest('base64');
    const file = { url: `${app.name}-${updateVersion}.update`, size: content.length, sha512 };
    const info = {
        version: updateVersion,
        files: [file],
        path: file.url,
        sha512,
        releaseName: `${app.name} ${updateVersion}`,
        releaseNotes: [{ version: updateVersion, note: valuesOf('--note').join('\n') }],
        releaseDate: new Date().toISOString(),
    };
    return { content, file, info };
})();
const updater = { autoDownload: true, autoInstallOnAppQuit: true, available: false, download: null, downloaded: null, installOnQuit: false };

function emitEvent(name, ...payload) {
    const ids = listeners[name] || [];
    ids.forEach(id => socket.emit(name + id, ...payload));
    return ids.length;
}

function emitWindowEvent(window, name) {
    if (window.listeners.has(name)) {
        socket.emit(`browserWindow-${name}${window.id}`);
    }
}

function isNewer(version, than) {
    const [a, b] = [version, than].map(text => text.split('.').map(Number));
    const index = a.findIndex((part, i) => part !== (b[i] || 0));
    return index >= 0 && a[index] > (b[index] || 0);
}

function get(url, agent) {
    return new Promise((resolve, reject) => {
        const request = (url.startsWith('https:') ? https : http).get(url, { headers: { 'User-Agent': agent }, timeout: 5000 }, response => {
            let body = '';
            response.setEncoding('utf8');
            response.on('data', chunk => { body += chunk; });
            response.on('end', () => resolve({ status: response.statusCode, body }));
        });
        request.on('timeout', () => request.destroy(new Error('timed out')));
        request.on('error', reject);
    });
}

// A newer load replaces an older; a refused page fails, as Electron's renderer shows it.
function loadURL(window, url, options) {
    const load = ++window.load;
    window.agent = (options && options.userAgent) || window.agent || userAgent;
    log(`window ${window.id} loads ${url} (user agent "${window.agent}")`);
    get(url, window.agent).then(({ status, body }) => {
        if (load !== window.load) {
            return;
        }
        const title = /<title>([^<]*)<\/title>/i.exec(body);
        window.title = title ? title[1] : window.title;
        log(`window ${window.id} loaded ${url}: ${status}, title "${window.title}"`);
        showReady(window);
    }, error => {
        if (load !== window.load) {
            return;
        }
        log(`window ${window.id} failed to load ${url}: ${error.message}`);
        showReady(window);
    });
}

function showReady(window) {
    if (!window.ready) {
        window.ready = true;
        emitWindowEvent(window, 'ready-to-show');
    }
}

function closeWindows() {
    for (const window of [...windows.values()]) {
        emitWindowEvent(window, 'close');
        windows.delete(window.id);
        log(`window ${window.id} closed`);
        emitWindowEvent(window, 'closed');
        socket.emit('BrowserWindowClosed', [...windows.keys()]);
    }
}

// Electron.NET's host prevents before-quit and will-quit and passes them on; the program then quits
// with appExit. Without listeners the windows close and the app exits.
function quit() {
    log('quitting');
    if (emitEvent('app-before-quit')) {
        return;
    }
    closeWindows();
    if (emitEvent('app-will-quit')) {
        return;
    }
    exit(0);
}

function exit(code) {
    if (updater.downloaded && (updater.installOnQuit || updater.autoInstallOnAppQuit)) {
        log(`installing update ${update.info.version} from ${updater.downloaded}`);
    }
    log(`exit ${code}`);
    process.exit(code);
}

function download() {
    if (!updater.available) {
        emitEvent('autoUpdater-error', 'Please check update first');
        return null;
    }
    updater.download = updater.download || (async () => {
        const folder = path.join(os.tmpdir(), `${app.name}-updater`);
        const file = path.join(folder, update.file.url);
        await fs.promises.mkdir(folder, { recursive: true });
        const handle = await fs.promises.open(file, 'w');
        const started = Date.now();
        const chunk = update.content.length / 10;
        for (let transferred = 0; transferred < update.content.length;) {
            await handle.write(update.content, transferred, chunk);
            transferred += chunk;
            await new Promise(resolve => setTimeout(resolve, 50));
            const percent = transferred * 100 / update.content.length;
            log(`update download ${percent}%`);
            emitEvent('autoUpdater-download-progress', {
                total: update.content.length,
                delta: chunk,
                transferred,
                percent,
                bytesPerSecond: Math.round(transferred * 1000 / (Date.now() - started)),
            });
        }
        await handle.close();
        updater.downloaded = file;
        log(`update downloaded to ${file}`);
        emitEvent('autoUpdater-update-downloaded', update.info);
        return [file];
    })();
    return updater.download;
}

const server = http.createServer();
// ElectronNET's client does not finish an upgrade to WebSocket (the server would hold the polling for
// 10 s waiting for it), so it stays on polling, pinged often enough to see the program's end soon.
const io = require('socket.io')(server, { allowUpgrades: false, pingInterval: 2000, pingTimeout: 3000 });

io.on('connection', connection => {
    socket = connection;
    log('program connected');
    socket.on('disconnect', reason => {
        // As Electron.NET's host does when the program's process ends.
        log(`program disconnected (${reason})`);
        exit(0);
    });

    for (const name of ['app-web-contents-created', 'app-before-quit', 'app-will-quit', 'autoUpdater-error',
        'autoUpdater-update-available', 'autoUpdater-update-not-available', 'autoUpdater-download-progress',
        'autoUpdater-update-downloaded']) {
        socket.on(`register-${name}-event`, id => (listeners[name] = listeners[name] || []).push(id));
    }
    for (const name of ['ready-to-show', 'close', 'closed']) {
        socket.on(`register-browserWindow-${name}`, id => windows.get(id).listeners.add(name));
    }

    socket.on('appGetName', () => socket.emit('appGetNameCompleted', app.name));
    socket.on('appGetVersion', () => socket.emit('appGetVersionCompleted', app.version));
    socket.on('appQuit', quit);
    socket.on('appExit', exit);

    socket.on('createBrowserWindow', (options, url) => {
        const window = { id: nextWindowId++, title: options.title || app.name, listeners: new Set(), load: 0 };
        windows.set(window.id, window);
        log(`window ${window.id} created: "${window.title}" ${options.width}x${options.height}${options.show === false ? ', hidden' : ''}${options.modal ? ', modal' : ''}`);
        emitEvent('app-web-contents-created');
        if (url) {
            loadURL(window, url);
        }
        socket.emit('BrowserWindowCreated', window.id);
    });
    socket.on('webContents-session-getUserAgent', (id, guid) => socket.emit('webContents-session-getUserAgent-completed' + guid, userAgent));
    socket.on('browserWindowLoadURL', (id, url, options) => loadURL(windows.get(id), url, options));
    socket.on('browserWindowGetTitle', id => socket.emit('browserWindow-getTitle-completed', windows.get(id).title));
    socket.on('browserWindowShow', id => log(`window ${id} shown`));
    socket.on('browserWindowMaximize', id => log(`window ${id} maximized`));
    socket.on('browserWindowRemoveMenu', id => log(`window ${id} menu removed`));
    socket.on('browserWindowSetParentWindow', (id, parent) => log(`window ${id} parent window ${parent.id}`));

    // A user accepting a dialog takes what it opens on: its default path, or for a folder the folder
    // it starts in (this process's working directory); an open-file dialog with neither is cancelled.
    socket.on('showOpenDialog', (parent, options, guid) => {
        const start = options.defaultPath || ((options.properties || []).includes('openDirectory') ? '.' : null);
        const filePaths = start ? [path.resolve(start)] : [];
        log(`open dialog "${options.title}" on window ${parent.id}: ${JSON.stringify(filePaths)}`);
        socket.emit('showOpenDialogComplete' + guid, filePaths);
    });
    socket.on('showSaveDialog', (parent, options, guid) => {
        const filePath = options.defaultPath ? path.resolve(options.defaultPath) : '';
        log(`save dialog "${options.title}" on window ${parent.id}: "${filePath}"`);
        socket.emit('showSaveDialogComplete' + guid, filePath);
    });
    socket.on('shell-openPath', target => {
        const error = fs.existsSync(target) ? '' : 'Failed to open path';
        log(`open path ${target}${error ? `: ${error}` : ''}`);
        socket.emit('shell-openPathCompleted', error);
    });

    socket.on('autoUpdater-autoDownload-set', value => { updater.autoDownload = value; });
    socket.on('autoUpdater-autoInstallOnAppQuit-set', value => { updater.autoInstallOnAppQuit = value; });
    socket.on('autoUpdaterCheckForUpdatesAndNotify', guid => {
        updater.available = Boolean(update) && isNewer(update.info.version, app.version);
        const info = updater.available ? update.info : { version: app.version, files: [], releaseNotes: [], releaseDate: new Date().toISOString() };
        log(updater.available ? `update ${info.version} available` : `no update after ${app.version}`);
        emitEvent(updater.available ? 'autoUpdater-update-available' : 'autoUpdater-update-not-available', info);
        if (updater.available && updater.autoDownload) {
            download();
        }
        socket.emit('autoUpdaterCheckForUpdatesAndNotifyComplete' + guid, { updateInfo: info });
    });
    socket.on('autoUpdaterDownloadUpdate', async guid => {
        const paths = await download();
        if (paths) {
            socket.emit('autoUpdaterDownloadUpdateComplete' + guid, paths);
        }
    });
    // As Electron's autoUpdater.quitAndInstall: the windows close before before-quit is emitted.
    socket.on('autoUpdaterQuitAndInstall', () => {
        if (!updater.downloaded) {
            emitEvent('autoUpdater-error', "No valid update available, can't quit and install");
            return;
        }
        updater.installOnQuit = true;
        closeWindows();
        quit();
    });
});

server.listen(port, '127.0.0.1', () => log(`${app.name} ${app.version} listening on 127.0.0.1:${port}${update ? `, update ${update.info.version}` : ''}`));
